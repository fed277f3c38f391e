/*
 * First-person look: look input builds up yaw and pitch, and Update applies the yaw to Target and
 * the pitch to the child camera. Enabling this component locks and hides the cursor and lets time
 * run; disabling it frees the cursor and sets timeScale to 0, so turning it off pauses the game.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class LookAround : MonoBehaviour
{
	public Transform Target;

	public float Speed = 2.5f;
	public float MaxStep = 1.0f;

	private float pitch;
	private float yaw;
	private Camera camera;

	public void Start()
	{
		camera = GetComponentInChildren<Camera>();
		// Update and OnLook depend on a child camera, so its absence is reported at start.
		if (camera == null) {
            throw new System.NullReferenceException();
        }
	}

	public void OnEnable()
    {
		Time.timeScale = 1;
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}

	public void OnDisable()
    {
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		Time.timeScale = 0;
	}

	public void Update()
	{
		// Horizontal rotation applies to the capsule which represents the player.
		Target.localRotation = Quaternion.Euler(0, yaw, 0);

		// Vertical rotation applies to the camera.
		camera.transform.localRotation = Quaternion.Euler(pitch, 0, 0);

	}

	public void OnLook(InputValue value)
	{
		Vector2 delta = value.Get<Vector2>();

		// Each input step is clamped to ±MaxStep degrees before it is added, which limits fast
		// mouse jumps; pitch is then kept within ±85.
		yaw += Mathf.Clamp(delta.x * Speed * Time.deltaTime, -MaxStep, MaxStep);
		pitch += Mathf.Clamp(delta.y * Speed * Time.deltaTime, -MaxStep, MaxStep);

		pitch = Mathf.Clamp(pitch, -85, +85);
    }
}
