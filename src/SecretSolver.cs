/*
 * Activates each listed BeamCatcher while the player's ray is on this object and Use is held.
 */
using UnityEngine;

public class SecretSolver : MonoBehaviour
{
    [SerializeField]
    BeamCatcher[] beamCatchers = new BeamCatcher[] { };

    private RayCatcher catcher;

    private void Start() {
        catcher = GetComponent<RayCatcher>();
    }

    private void Update() {
        // Use is not consumed here, so the activation repeats on each frame the button stays held.
        if (catcher.IsCatched && Sandman.Use) {
            foreach (var beam in beamCatchers) {
                beam.Activate();
            }
        }
    }
}
