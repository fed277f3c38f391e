/*
 * Switches the parent Animator between the open and close door clips each time a use press arrives
 * while the RayCatcher reports this object as caught. isDoorOpen records which clip plays next.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(RayCatcher))]
public class DoorController : MonoBehaviour
{
    private Animator animator;
    private RayCatcher catcher;
    private bool isDoorOpen = false;
    // Start is called before the first frame update
    public void Start()
    {
        animator = gameObject.GetComponentInParent<Animator>();
        catcher = GetComponent<RayCatcher>();
    }
    public void Update()
    {
        if (catcher.IsCatched && Sandman.Use)
        {
            // The use press is consumed before the door reacts.
            Sandman.ConsumeUse();
            if (isDoorOpen)
            {
                // Layer 0 and normalized time 0 restart the clip from its beginning.
                animator.Play("DoorCloseAnimation",0,0);
            }
            else
            {
                animator.Play("DoorOpenAnimation",0,0);
            }
            isDoorOpen = !isDoorOpen;
        }
    }
}
