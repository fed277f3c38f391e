/*
 * Lets the player board and leave a vehicle with the use input. While the player is outside, a
 * press counts only when the RayCatcher reports the vehicle as caught; once inside, any press
 * leaves. Boarding hides the hint, parents the player under the vehicle, places it above the seat
 * and points the player's LookAround at the vehicle; leaving undoes the parenting and the look
 * target. Each toggle switches control between the vehicle's DreamcatcherMovement and the player's
 * PlayerMovement and CharacterController.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(RayCatcher))]
[RequireComponent(typeof(DreamcatcherMovement))]
public class GetInOutVehicle : MonoBehaviour
{
    public Transform seat;

    private RayCatcher rayCatcher;
    private HintInRange hint;

    private bool inVehicle = false;

    private PlayerMovement playerMovement;
    private CharacterController playerController;
    private LookAround playerLookAround;

    private DreamcatcherMovement dreamcatcherMovement;
    private Rigidbody rb;

    // Start is called once before the first execute of Update after the MonoBehaviour is created
    public void Start()
    {
        rayCatcher = GetComponent<RayCatcher>();
        hint = GetComponent<HintInRange>();

        // These lookups require Sandman.Instance to exist by the time this Start runs.
        playerMovement = Sandman.Instance.GetComponent<PlayerMovement>();
        playerController = Sandman.Instance.GetComponent<CharacterController>();
        playerLookAround = Sandman.Instance.GetComponent<LookAround>();

        dreamcatcherMovement = GetComponent<DreamcatcherMovement>();
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    public void Update()
    {
        // The inVehicle test lets the player leave even when the ray is no longer on the vehicle.
        if (rayCatcher.IsCatched || inVehicle)
        {
            if (Sandman.Use)
            {
                Sandman.ConsumeUse();

                inVehicle = !inVehicle;

                if (inVehicle)
                {
                    hint.Hide();
                    playerLookAround.Target = transform;
                    // As a child of the vehicle, the player moves along with it while seated.
                    Sandman.Instance.transform.SetParent(transform);
                    // The player is placed one unit above the seat and turned to face the
                    // vehicle's heading.
                    Sandman.Instance.transform.position = seat.transform.position + Vector3.up; // camera position (head start)
                    Sandman.Instance.transform.rotation = transform.rotation;
                }
                else
                {
                    playerLookAround.Target = Sandman.Instance.transform;
                    Sandman.Instance.transform.SetParent(null);
                }

                // Exactly one movement system stays enabled, so the two controllers never drive at
                // the same time.
                dreamcatcherMovement.enabled = inVehicle;
                playerMovement.enabled = !inVehicle;
                playerController.enabled = !inVehicle;
                // The flag is flipped rather than set from inVehicle, so after each toggle its
                // value depends on the Rigidbody's starting state.
                rb.isKinematic = !rb.isKinematic;
            }
        }
        
    }

}
