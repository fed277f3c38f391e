using UnityEngine;

public class TeddyBearTrigger : MonoBehaviour
{
   
   // Teddy bear object that will awake if player go through the trigger. 
    public GameObject teddyBear;

    private Animator animator;
    void Start() {
        animator = teddyBear.GetComponent<Animator>();
    }

    /// <summary>
    /// Needs a trigger collider on this object. Only objects tagged "Player" start the awake
    /// animation.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            animator.Play("AwakeMacko");
            return;
        }
    }   
}
