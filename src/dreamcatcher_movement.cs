using UnityEngine;

public class DreamcatcherMovement : MonoBehaviour
{
    public float speed = 10f;
    public Transform groundCheck; //empty object only used to check the ground
    public LayerMask groundMask; //allows player to select wich layer should be checked for the ground position
    public float groundDistance = 0.4f;
    public float verticalSpeed = 3f;

    private Rigidbody rigidbody;
    private bool isGrounded;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask); //isGrounded is true if a sphere is in the ground//

        // Move.y drives vertical flight, scaled by verticalSpeed.
        var movement = transform.right * Sandman.Move.x + transform.forward * Sandman.Move.z + Vector3.up * verticalSpeed * Sandman.Move.y; //player movement


        // On the ground, downward motion is dropped while upward motion is kept, so the vehicle
        // can still lift off.
        if (isGrounded && movement.y < 0) //vertical speed only for flying
        {
            movement.y = 0f;
        }

        // Velocity is overwritten every frame. A Sprint of 1 gives 1 + 5 × 1 = 6 times the base
        // speed.
        rigidbody.velocity = movement * speed * (1 + 5 * Sandman.Sprint); //movement and sprint//
    }
}
