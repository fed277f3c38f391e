/*
 * Loads the scene named Menu, or quits the application, when these methods are called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class EndDemoController : MonoBehaviour
{
    public void ReturnToMenu(){
        SceneManager.LoadScene("Menu");
    }

    public void QuitGame(){
        Application.Quit();
    }

}
