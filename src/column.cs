/*
 * Turns this object about its vertical axis while one of two configured keys is held: the left key
 * turns it by -0.1 degrees each frame and the right key by +0.1.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Column : MonoBehaviour
{	
	public Key left;
	public Key right;
	
	private bool holdingLeft = false;
	private bool holdingRight = false;
	// Start is called before the first frame update
	void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {	var keyboard = Keyboard.current;
    	// A key is treated as held from its press event to its release event; release is checked
    	// after rotating, so the frame of release still turns the object.
    	if(keyboard[left].wasPressedThisFrame) { holdingLeft = true; }
    	if(keyboard[right].wasPressedThisFrame) { holdingRight = true; }
    	// The step does not use deltaTime, so turning speed follows the frame rate; with both keys
    	// held, the two steps cancel.
    	if(holdingLeft) { gameObject.transform.Rotate(new Vector3(0, -0.1f, 0)); }
    	if(holdingRight) { gameObject.transform.Rotate(new Vector3(0, 0.1f,0)); }
    	if(keyboard[left].wasReleasedThisFrame) { holdingLeft = false; }
    	if(keyboard[right].wasReleasedThisFrame) { holdingRight = false; }
    }
}
