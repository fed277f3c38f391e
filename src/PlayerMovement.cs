/*
 * Drives the player's CharacterController from Sandman's input every frame: walking or sprinting
 * relative to facing, jumping, and gravity.
 */
using UnityEngine;
using UnityEngine.Scripting;

public class PlayerMovement : MonoBehaviour
{
    public float speed = 5.0f;
    public float gravity = 9.80665f;
    public float groundDistance = 0.4f;
    public float jumpHeight = 3f;

    public Transform groundCheck;
    public LayerMask groundMask;
    public float sneakHeight;
    public float normalHeight;


    private Vector3 velocity;     
    private CharacterController controller;
    bool isGrounded;

    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        
        Vector3 move = transform.right * Sandman.Move.x + transform.forward * Sandman.Move.z;


        // A small downward speed keeps the controller pressed to the ground instead of letting the
        // fall speed build up while standing.
        if (isGrounded && velocity.y < 0 && Sandman.Move.y >=0)
        {
            velocity.y = -2f;
        }
    
        if (isGrounded && Sandman.Move.y > 0)
        {
            // This take-off speed peaks at jumpHeight: sqrt(3 × 2 × 9.80665) ≈ 7.67 with the
            // defaults.
            velocity.y = Mathf.Sqrt(jumpHeight * 2f * gravity);
        }

        if (Sandman.Sprint > 0) {
            // A Sprint value of 1 gives 5 × 1 × 3 = 15 units per second.
            controller.Move(move * speed * Sandman.Sprint * 3f * Time.deltaTime);
        } else if (!isGrounded || Sandman.Move.y >= 0) {
            // While Move.y is below zero, walking stops; in the air the controller height is set
            // to normalHeight.
            if (Sandman.Move.y < 0) {
                controller.height = normalHeight;
            } else {
                controller.Move(move * speed * Time.deltaTime);
            }
        }

        velocity.y -= gravity * Time.deltaTime;

        controller.Move(velocity * Time.deltaTime);
    }
}
