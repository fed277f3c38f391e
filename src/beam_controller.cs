/*
 * Spawns one beam object at this position with the configured Euler rotation on start, and draws
 * an editor gizmo for it.
 */
using UnityEngine;

public class BeamController : MonoBehaviour
{   
    public GameObject beamObject;
    public Vector3 beamRotation;

    // Start is called before the first frame update
    void Start()
    {
        Instantiate(beamObject, transform.position, Quaternion.Euler(beamRotation));
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        // The red ray is 10 units of this object's backward axis, rotated by beamRotation.
        Gizmos.DrawRay(transform.position, Quaternion.Euler(beamRotation) * -transform.forward * 10);
    }
}
