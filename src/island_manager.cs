/*
 * Starts one of three island animations at random, at a random speed from 0.2 to 1.5. Any collider
 * entering this trigger pauses it, and leaving resumes it at the same speed.
 */
using UnityEngine;

public class IslandManager : MonoBehaviour
{
    private Animator animator;
    private float speed;
    // Start is called before the first frame update
    void Start()
    {
        string[] animations = {"Island01","Island02","Island03"};

        // The integer overload excludes the maximum, so the index is 0, 1 or 2.
        int randomAnimation = Random.Range(0,animations.Length);
        animator = GetComponent<Animator>();
        animator.Play(animations[randomAnimation]);
        speed = Random.Range(0.2f,1.5f);
        animator.speed = speed;
    }

    private void OnTriggerEnter(Collider other) {
        animator.speed = 0;
    }

    private void OnTriggerExit(Collider other) {
        animator.speed = speed;
    }
}
