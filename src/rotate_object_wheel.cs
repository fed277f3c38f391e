/*
 * Runs a two-stage interaction that lets the player turn roomToRotate. A use press while this
 * object is caught walks the player to standingPos; on arrival, PlayerMovement is disabled and
 * horizontal move input turns the room about Y. A second use press walks the player to endingPos
 * and turns PlayerMovement back on. The static isRotating flag is shared by every instance, so no
 * other wheel can start while one is engaged.
 */
using UnityEngine;

public class RotateObjectWheel : MonoBehaviour
{
    private RayCatcher catcher;

    private static bool isRotating = false;

    [SerializeField] private float rotationSpeed = 1f;
    [SerializeField] private float moveSpeed = 5f;

    [SerializeField] private Transform standingPos;
    [SerializeField] private Transform endingPos;
    [SerializeField] private GameObject roomToRotate;

    private bool playerReady = false;
    private bool movingPlayer = false;

    private PlayerMovement playerMovement;
    private Transform player;

    private CharacterController characterController;

    private void Start(){
        catcher = GetComponent<RayCatcher>();

        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        player = playerObject.GetComponent<Transform>();
        playerMovement = playerObject.GetComponent<PlayerMovement>();

        characterController = playerObject.GetComponent<CharacterController>();
    }

    private void StopInteracting(){
        playerMovement.enabled = true;
    }

    private void StartInteracting(){
        playerMovement.enabled = false;
        isRotating = true;
    }

    private void MovePlayer(Vector3 moveTowards){
        // Each frame covers moveSpeed * deltaTime of the remaining gap, so the approach slows near
        // the goal; for example, moveSpeed 5 at deltaTime 0.02 closes 10% of the gap.
        characterController.Move((moveTowards - player.position) * moveSpeed * Time.deltaTime);
        if(Vector3.Distance(player.position, moveTowards) <= 0.5){
            // Arriving within 0.5 units flips playerReady: it becomes true at standingPos and
            // false again at endingPos.
            playerReady = !playerReady;
            movingPlayer = false;
            if(moveTowards == endingPos.position){
                StopInteracting();
            }else{
                StartInteracting();
            }
        }
    }

    private void RotateObject(){
        Vector3 move = Sandman.Move;
        // Only the sign of the x input counts, giving rotationSpeed degrees per second in either
        // direction.
        if(move.x < 0){
            roomToRotate.transform.Rotate(new Vector3(0, -rotationSpeed * Time.deltaTime, 0));
        }
        if(move.x > 0){
            roomToRotate.transform.Rotate(new Vector3(0, rotationSpeed * Time.deltaTime, 0));
        }
    }

    private bool CanInteract(){
        return !isRotating && !movingPlayer && !playerReady;
    }

    private void Update() {
        // While the player stands at the wheel, input turns the room and a use press begins the
        // walk to endingPos; the early return skips the start check.
        if(playerReady && !movingPlayer){
            RotateObject();
            if(Sandman.Use){
                movingPlayer = true;
                isRotating = false;
            }
            return;
        }
        
        // CanInteract allows a new start only when no wheel is engaged and this one is neither
        // moving the player nor holding it.
        if(CanInteract() && catcher.IsCatched && Sandman.Use){
            Sandman.ConsumeUse();
            movingPlayer = true;
            isRotating = true;
        }else if(movingPlayer){
            MovePlayer(playerReady ? endingPos.position : standingPos.position);
        }
    }
}
