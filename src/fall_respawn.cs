/*
 * Reloads the DreamWorld scene when a collider tagged Player enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FallRespawn : MonoBehaviour
{
    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player"){ 
            SceneManager.LoadScene("DreamWorld");
        }
    }

}
