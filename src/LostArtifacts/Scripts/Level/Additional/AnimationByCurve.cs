/*
 * Plays "Roll" and "MoveBall", then feeds a "Progress" parameter to both animators each frame for
 * three seconds, and switches to "Empty" at the end.
 */
using System.Collections;
using UnityEngine;

public class AnimationByCurve : MonoBehaviour
{
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private Animator       animator;
    [SerializeField] private Animator       parentAnimator;

    private float time;

    public void Play()
    {
        animator.Play("Roll");
        parentAnimator.Play("MoveBall");

        StartCoroutine(Playing());
    }

    private IEnumerator Playing()
    {
        time = 0f;
        while (time <= 3f)
        {
            // The child follows the curve while the parent advances linearly; e.g. at 1.5 s the
            // parent gets 0.5 and the child gets curve(0.5).
            animator.SetFloat("Progress", curve.Evaluate(time / 3f));
            parentAnimator.SetFloat("Progress", time / 3f);

            Debug.LogError(curve.Evaluate(time / 3f));
            time += Time.deltaTime;
            yield return null;
        }

        animator.Play("Empty");
    }
}
