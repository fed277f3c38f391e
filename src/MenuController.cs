/*
 * Button handlers on the main menu that load the DreamWorld scene or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{

    public void StartGame () {
        SceneManager.LoadScene("DreamWorld"); 
    }
    
    public void QuitGame () {
        Application.Quit(); 
    }
}
