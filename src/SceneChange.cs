/*
 * Loads LightPuzzleScene as soon as the animator enters the state this behaviour is attached to.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChange : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SceneManager.LoadScene("LightPuzzleScene");
    }
}
