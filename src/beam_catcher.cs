/*
 * Marks a target that a beam can light. Activate and Deactivate swap the renderer's material, tint
 * the light to that material's colour and report the change to the solver controller.
 */
using UnityEngine;

public class BeamCatcher : MonoBehaviour
{
    [SerializeField] private Material activeMaterial;
    [SerializeField] private Material deactiveMaterial;
    [SerializeField] private Light lightSource;
    [SerializeField] private BeamSolverController solverController;

    private MeshRenderer meshRenderer;

    // Start is called before the first frame update
    void Start()
    {
        // The renderer is cached here, so Activate or Deactivate must not run before Start.
        meshRenderer = GetComponent<MeshRenderer>();    
    }

    public void Activate(){
        meshRenderer.material = activeMaterial;
        lightSource.color = activeMaterial.color;
        solverController.BeamActivated();   
    }

    public void Deactivate(){
        meshRenderer.material = deactiveMaterial;
        lightSource.color = deactiveMaterial.color;
        solverController.BeamDeactivated();
    }
}
