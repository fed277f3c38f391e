/*
 * Points Handle at Target each frame and then applies a fixed correction rotation; Handle is
 * hidden while Target is null.
 */
using UnityEngine;


public class Compass : MonoBehaviour
{
    public Transform Target;
    public Transform Handle;
    private Vector3 correction = new Vector3(90, 80, 0);

    public void Update()
    {
        if (Target == null)
        {
            Handle.gameObject.SetActive(false);
            return;
        }

        Handle.gameObject.SetActive(true);

        Handle.LookAt(Target);

        // Rotate works in the handle's local space, so the offset is added on top of the LookAt
        // orientation.
        Handle.Rotate(correction);
    }
}
