/*
 * Turns roomToRotate about Y by rotateAbout degrees after a use press while this object is caught.
 * The static isRotating flag is shared by every instance, so only one turn runs at a time, and
 * invokeByThis makes only the starting instance advance it.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    private RayCatcher catcher;

    private static bool isRotating = false;

    [SerializeField] private float rotateAbout = 90f;
    [SerializeField] private GameObject roomToRotate;

    private float rotationSpeed = 1f;

    private bool invokeByThis = false;
    private float rotatedSoFar = 0f;

    private void Start(){
        catcher = GetComponent<RayCatcher>();
    }

    private void Rotate(){
        float rotationThisFrame = rotateAbout * rotationSpeed * Time.deltaTime;
        rotatedSoFar += rotationThisFrame;

        roomToRotate.transform.Rotate(new Vector3(0, rotationThisFrame));
        float diffRotation = rotatedSoFar - rotateAbout;
        // Overshoot is undone: with rotateAbout 90, reaching 91.5 gives diff 1.5 and turns the
        // room back 1.5 degrees; negative angles use the mirrored test.
        if((rotateAbout >= 0 && diffRotation >= 0) || (rotateAbout < 0 && diffRotation <= 0)){
            roomToRotate.transform.Rotate(new Vector3(0f, -diffRotation, 0f));
            isRotating = false;
            invokeByThis = false;
            rotatedSoFar = 0f;
        }
    }

    private void Update() {
        // Turning starts on the frame after the press, through the else branch.
        if(!isRotating && catcher.IsCatched && Sandman.Use){
            Sandman.ConsumeUse();
            isRotating = true;
            invokeByThis = true;
        }else if(isRotating && invokeByThis){
            Rotate();
        }
    }
}
