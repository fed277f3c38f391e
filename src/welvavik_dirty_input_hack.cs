using UnityEngine;
using UnityEngine.InputSystem;

public class WelvavikDirtyInputHack : MonoBehaviour
{
    /// <summary>
    /// For some reason, when loading the scene, the composites and processors are not
    /// available. Only after changing the tab in Unity (e.g. Scene <--> Game view) or
    /// switching the scene at runtime, it works as expected.
    /// This dirty hack resolves this situation.
    /// </summary>
    public void OnEnable()
    {
        // Runs on every enable, so registration repeats whenever the object is re-enabled.
        InputSystem.RegisterBindingComposite<Vector3Composite>();
        InputSystem.RegisterProcessor<WindowScaledProcessor>();
    }
}
