/*
 * Casts a ray forward from this transform every frame and keeps lastHit on the enabled RayCatcher
 * it hits, calling Drop on the old catcher before Catch on a new one.
 */
using UnityEngine;

public class RayEmitter : MonoBehaviour
{
    public float Range = 4f;
    public LayerMask RayCatcherMask;

    private RayCatcher lastHit;
    
    public void Update()
    {
        if (Physics.Raycast(transform.position, transform.forward, out var hit, Range, RayCatcherMask))
        {
            var hitCatcher = hit.transform.gameObject.GetComponent<RayCatcher>();
            if (hitCatcher != null && hitCatcher.enabled)
            {
                // If the ray hits the same catcher as last frame, nothing is raised; a miss, or a
                // hit without an enabled catcher, falls through to the drop below.
                if (hitCatcher != lastHit)
                {
                    if (lastHit != null) lastHit.Drop(this);
                    lastHit = hitCatcher;
                    hitCatcher.Catch(this);
                }
                return;
            }
        }
        
        // If didn't return, drop last catcher
        if (lastHit != null)
        {
            lastHit.Drop(this);
            lastHit = null;
        }
    }
}
