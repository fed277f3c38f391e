/*
 * Tracks whether a RayEmitter's ray is on this object, raising Catched on Catch and Dropped on
 * Drop with that emitter as the argument.
 */
using UnityEngine;

public class RayCatcher : MonoBehaviour  
{
    public event System.Action<RayEmitter> Catched;
    public event System.Action<RayEmitter> Dropped;

    public bool IsCatched { get; private set; }

    // Called by emitter
    public void Catch(RayEmitter emitter) {
        IsCatched = true;
        if (Catched != null) Catched(emitter);
    }

    // Called by emitter
    public void Drop(RayEmitter emitter) {
        IsCatched = false;
        if (Dropped != null) Dropped(emitter);
    }
}
