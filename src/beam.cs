using UnityEngine;

/// <summary>
/// Casts a ray backward each physics step. A hit on layer 30 spawns or re-aims a reflected child
/// beam, so beams form a chain.
/// </summary>
public class Beam : MonoBehaviour
{
    public BoxCollider boxCollider;

    private Ray ray;
    private Vector3 directionVector;
    private RaycastHit hit;
    private bool wasHit = false;
    private LayerMask layerMask;
    private Vector3 baseScale;

    private GameObject child;

    private GameObject lastBeamCatcherHit;

    private int beamId;

    // Start is called before the first frame update
    void Start()
    {
        // int.MaxValue - 1 sets bits 1 to 30 only, so the ray hits layers 1 to 30 and ignores
        // layers 0 and 31.
        layerMask = int.MaxValue-1;
        //The ray is shooting in the backward direction
        directionVector = -transform.forward;
        baseScale = Vector3.one;
        ray = new Ray(transform.position, directionVector);
    }

    void FixedUpdate(){
        //The ray is shooting in the backward direction
        directionVector = -transform.forward;
        //Ray that has an origin and a direction
        ray = new Ray(transform.position, directionVector);

        //if the ray hits something
        if(Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, layerMask)){
            // RenderBeam reads this flag and the stored hit each frame.
            wasHit = true;
            Debug.DrawRay(ray.origin, ray.direction * hit.distance, Color.yellow);

            // Layer 30 reflects the beam. First release any catcher this beam was lighting, then
            // spawn the child once or re-aim the existing one.
            if(hit.collider.gameObject.layer == 30){
                if(lastBeamCatcherHit != null){
                    //Deactivate last beam catcher (reset)
                    DeactivateBeamCatcher();
                }
                if(child == null){
                    CreateNewBeam();
                }else{
                    UpdateChildBeam();
                }
            }

            // Layer 29 ends the chain at this beam.
            if(hit.collider.gameObject.layer == 29){
                KillChildBeam();
            }

            if(hit.collider.gameObject.layer == 28){
                // The kill must come first. KillChildBeam deactivates the previously stored
                // catcher, so storing the new one before it would switch it straight off.
                KillChildBeam();
                lastBeamCatcherHit = hit.collider.gameObject;
                ActivateBeamCatcher();
                return;
            }
            
        }else{
            // With no hit, RenderBeam falls back to a fixed end point.
            wasHit = false;
            Debug.DrawRay(ray.origin, ray.direction * 1000, Color.white);
            KillChildBeam();
        }
    }
    private void DeactivateBeamCatcher(){
        lastBeamCatcherHit.GetComponent<BeamCatcher>().Deactivate();
        lastBeamCatcherHit = null;
    }

    private void ActivateBeamCatcher() {
        lastBeamCatcherHit.GetComponent<BeamCatcher>().Activate();
    }


    // Update is called once per frame
    void Update()
    {   
        RenderBeam();
    }

    void RenderBeam(){
        // This end point is used when nothing was hit.
        Vector3 hitPoint = new Vector3(0, 250f, 0);
        if(wasHit){
            hitPoint = hit.point;
        }
        float distance = Vector3.Distance(transform.position, hitPoint);
        // The length along z grows linearly with the distance to the end point.
        transform.localScale = new Vector3(baseScale.x, baseScale.y, baseScale.z * distance * 19f);
    }

    void CreateNewBeam(){
        //We get the reflection direction for the new beam with the parent position, hit point and parent's normal and then instantiate it.
        Vector3 reflection = Vector3.Reflect(hit.point - transform.position, hit.normal);
        // Instantiate copies this beam object, including this component, so the child casts its
        // own ray and can spawn further beams.
        child = Instantiate(gameObject, hit.point, Quaternion.identity);
        child.transform.rotation = Quaternion.LookRotation(reflection);
        // Beams cast along -forward, so this 180° turn makes the child's ray travel along the
        // reflection.
        child.transform.Rotate(0, 180, 0);
        // The child gets an id one above this beam's; the id is only used in log messages.
        child.GetComponent<Beam>().UpdateBeamId(beamId+1);
        Debug.Log("Created: "+ beamId + "-->" + (beamId+1));
    }
    private void UpdateChildBeam()
    {
        if(child == null) return;
        child.transform.rotation = Quaternion.identity;
        child.transform.position = hit.point;

        //We get the reflection direction for the child beam with the parent hit point and the child hit and then change the child rotation.
        Vector3 reflection = Vector3.Reflect(hit.point - transform.position, hit.normal);
        child.transform.rotation = Quaternion.LookRotation(reflection);
        child.transform.Rotate(0, 180, 0);

        // Re-aims the grandchild from the child's stored hit, recursing down the whole chain.
        child.GetComponent<Beam>().UpdateChildBeam();
    }

    /// <summary>
    /// Tears down every beam below this one, deepest first, and releases any catcher this beam
    /// lights.
    /// </summary>
    void KillChildBeam()
    {
        if(lastBeamCatcherHit != null) DeactivateBeamCatcher();

        if(child == null){
            return;
        }
        child.GetComponent<Beam>().KillChildBeam();
        Debug.Log("Killed: "+child.GetComponent<Beam>().beamId);
        Destroy(child);
        // Destroy takes effect at the end of the frame, so the reference is cleared now to make
        // later checks see no child.
        child = null;
    }

    public void UpdateBeamId(int newBeamId){
        beamId = newBeamId;
    }
}
