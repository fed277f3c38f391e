/*
 * Counts lit beam catchers down from two and shows the exit doors when the count reaches zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BeamSolverController : MonoBehaviour
{   
    private int activateRemaining = 2;
    [SerializeField] private GameObject exitDoors;
    public void BeamActivated(){
        activateRemaining--;
        if(activateRemaining == 0){
            exitDoors.SetActive(true);
        }
    }

    /// <summary>
    /// Only raises the count again; exitDoors is left as it is.
    /// </summary>
    public void BeamDeactivated(){
        activateRemaining++;
    }
}
