/*
 * Shows or hides the pause panel held by the player's HeadsUpDisplay and turns LookAround off
 * while the panel is shown. Each press of the leave action switches between the two states, and
 * returning to the menu or quitting restores the unpaused state first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class PauseMenuController : MonoBehaviour
{
    GameObject pauseMenuPanel;
    LookAround lookAround;

    void Start()
    {
        // Relies on Sandman.Awake having set Instance before this Start runs.
        pauseMenuPanel = Sandman.Instance.GetComponent<HeadsUpDisplay>().PauseMenuPanel;
        lookAround = Sandman.Instance.GetComponent<LookAround>();
        ResumeGame();
    }

    public void PauseGame() {
        lookAround.enabled = false;
        pauseMenuPanel.SetActive(true);
    }

    public void ResumeGame() {
        pauseMenuPanel.SetActive(false);
        lookAround.enabled = true;
    }

    public void ReturnToMenu () {
        ResumeGame();
        SceneManager.LoadScene("Menu"); 
    }
    
    public void QuitGame () {
        ResumeGame();
        Application.Quit(); 
    }

    public void OnLeave(InputValue value) {
        if (value.Get<float>() > 0) {
            if (pauseMenuPanel.activeSelf) {
                ResumeGame();
            } else {
                PauseGame();
            }
        }
    }
}
