using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

/// <summary>
/// Scales screen-space coordinates relative to the screen resolution.
/// </summary>
public class WindowScaledProcessor : InputProcessor<Vector2>
{
    /// <summary>
    /// Registers the processor under its class name for use in bindings.
    /// </summary>
    static WindowScaledProcessor() {
        InputSystem.RegisterProcessor<WindowScaledProcessor>();
    }

    [RuntimeInitializeOnLoadMethod]
    public static void Initialize() {
        // Here just so the class constructor gets invoked.
        // This happens automatically as soon as the class gets touched in any way. So we don't
        // really need to do anything here.
    }

    /// <summary>
    /// Divides by the display's current resolution, not the window size, mapping one full screen
    /// width to 2. Example: a delta of 960 on a 1920-wide display gives 1.
    /// </summary>
    public override Vector2 Process(Vector2 value, InputControl control) {
        return new Vector2(2f * value.x / Screen.currentResolution.width, 2f * value.y / Screen.currentResolution.height);
    }
}
