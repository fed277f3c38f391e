using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

/// <summary>
/// Composite that allows for the creation of 3D vectors where axis are driven from buttons.
/// </summary>
[DisplayStringFormat("{Forward}+{Back}+{Left}+{Right}+{Up}+{Down}")]
public class Vector3Composite : InputBindingComposite<Vector3>
{
    /// <summary>
    /// Each field holds a part index assigned by the input system and read through the context, not
    /// a button state.
    /// </summary>
    [InputControl(layout = "Button")]
    public int Forward;

    [InputControl(layout = "Button")]
    public int Back;

    [InputControl(layout = "Button")]
    public int Left;

    [InputControl(layout = "Button")]
    public int Right;

    [InputControl(layout = "Button")]
    public int Up;

    [InputControl(layout = "Button")]
    public int Down;

    /// <summary>
    /// Registers the composite under its class name so bindings can refer to it.
    /// </summary>
    static Vector3Composite() {
        InputSystem.RegisterBindingComposite<Vector3Composite>();
    }

    [RuntimeInitializeOnLoadMethod]
    public static void Initialize() {
        // Here just so the class constructor gets invoked.
        // This happens automatically as soon as the class gets touched in any way. So we don't
        // really need to do anything here.
    }

    /// <summary>
    /// Each axis is the positive button minus the negative one, so opposite buttons cancel to zero.
    /// </summary>
    public override Vector3 ReadValue(ref InputBindingCompositeContext context) {
        var rightValue = context.ReadValue<float>(Right);
        var leftValue = context.ReadValue<float>(Left);
        var upValue = context.ReadValue<float>(Up);
        var downValue = context.ReadValue<float>(Down);
        var forwardValue = context.ReadValue<float>(Forward);
        var backValue = context.ReadValue<float>(Back);

        // Normalized so combined directions are no faster than single ones. Right plus Forward
        // gives (0.707, 0, 0.707). Up plus Forward also shares the length, giving (0, 0.707,
        // 0.707). All released gives zero.
        return new Vector3(
            (rightValue - leftValue),
            (upValue - downValue),
            (forwardValue - backValue)
        ).normalized;
    }
}
