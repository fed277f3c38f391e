/*
 * Free-flying controller: input messages store move and look vectors, and each Update turns look
 * into yaw and pitch and moves the CharacterController along the rotated move vector.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugPlayer : MonoBehaviour
{
    public float Step = 0.001f;
    public float Sensitivity = 10;
    public float Yaw;
    public float Pitch;

    CharacterController characterController;
    Camera camera;
    Vector3 move;
    Vector2 look;

    public void Start()
    {
        characterController = GetComponent<CharacterController>();
		// Fails at start if the object has no CharacterController, because Update uses it without
		// a check.
		if (characterController == null) {
            throw new System.NullReferenceException();
        }
    }

    public void Update()
    {
        Yaw += look.x * Sensitivity * Time.deltaTime;
        // The remainder keeps yaw within (-360, 360), while pitch is clamped to ±90 degrees.
        Yaw %= 360;

        Pitch += look.y * Sensitivity * Time.deltaTime;
        Pitch = Mathf.Clamp(Pitch, -90, 90);

        transform.localRotation = Quaternion.Euler(Pitch, Yaw, 0);
        // Move input is rotated by both pitch and yaw, so forward input also climbs or descends
        // with the view.
        characterController.Move(transform.localRotation * move * Step * Time.deltaTime);
    }

    public void OnMove(InputValue value)
    {
        move = value.Get<Vector3>();
    }

    public void OnLook(InputValue value)
    {
        look = value.Get<Vector2>();
    }
}
