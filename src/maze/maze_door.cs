/*
 * Serializable record for one side of a linked door pair. Unresolve shows both door objects again
 * and clears the link on both sides, so OtherSide must be set before it is called.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[System.Serializable]
public class MazeDoor
{
	public GameObject Anchor;
    public GameObject Door;
    /// <summary>
    /// The link is not serialized, so it only exists while the game is running.
    /// </summary>
    [System.NonSerialized]
    public MazeDoor OtherSide;
    
    public bool IsOpen;
	public bool IsResolved;
    public float Angle;

	public void Unresolve()
	{
		IsResolved = false;
		Door.SetActive(true);
		OtherSide.IsResolved = false;
        OtherSide.Door.SetActive(true);
		OtherSide.OtherSide = null;
		OtherSide = null;
	}
}
