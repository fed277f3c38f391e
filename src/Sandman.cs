/*
 * Keeps the latest player input in static properties that other scripts read. PlayerInput sets
 * them through its On-action messages on this object, and the object itself is exposed as
 * Instance.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(PlayerInput))]
public class Sandman : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so that scripts reading it in Start find it.
    /// </summary>
    public static GameObject Instance { get; private set; }
    public static Vector3 Move { get; private set; }
    public static Vector2 Look { get; private set; }
    /// <summary>
    /// Use, Info and Leave stay true from a press until release, or until a reader calls the
    /// matching Consume method, so one press acts once.
    /// </summary>
    public static bool Use { get; private set; }
    public static float Sprint { get; private set; }
    public static float Switch { get; private set; }
    public static bool Info { get; private set; }
    public static bool Leave { get; private set; }

    public static void ConsumeUse() { Use = false; }
    public static void ConsumeInfo() { Info = false; }
    public static void ConsumeLeave() { Leave = false; }

    private void Awake() {
        Instance = gameObject;
    }

    private void OnMove(InputValue value) {
        Move = value.Get<Vector3>();
    }

    private void OnLook(InputValue value) {
        Look = value.Get<Vector2>();
    }

    private void OnUse(InputValue value) {
        Use = value.Get<float>() > 0;
    }

    private void OnSprint(InputValue value) {
        Sprint = value.Get<float>();
    }

    private void OnSwitch(InputValue value) {
        Switch = value.Get<float>();
    }

    private void OnInfo(InputValue value) {
        Info = value.Get<float>() > 0;
    }

    private void OnLeave(InputValue value) {
        Leave = value.Get<float>() > 0;
    }
}
