/*
 * Leads the player through an ordered list of targets. Whenever the player comes within Threshold
 * of the current target, the Compass on the Sandman object is given the next target, or null after
 * the last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Guidepost : MonoBehaviour
{
    public List<Transform> Targets;

    public float Threshold = 1.0f;

    public void Start()
    {
        compass = Sandman.Instance.GetComponent<Compass>();
        
        if (Targets.Count > 0)
        {
            current = 0;
            compass.Target = Targets[0];
        }
    }
    
    public void Update()
    {
        // The range check stops all work when the list is empty (current stays -1) and after the
        // last target (current equals Count).
        if (current >= 0 && current < Targets.Count &&
            Mathf.Abs(Vector3.Distance(Sandman.Instance.transform.position, Targets[current].position)) < Threshold)
        {
            compass.Target = Targets.Count > current + 1 ? Targets[current + 1] : null;
            current++;
        }
    }

    private int current = -1;
    private Compass compass;
}
