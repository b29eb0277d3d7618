/*
 * Plays the "riddle done" state on this object's Animator when A is pressed.
 */
using UnityEngine;

public class FortEpic : MonoBehaviour
{
    Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            animator.Play("riddle done");
        }
    }
}
