/*
 * Sets its own GameObject active when Awake runs.
 */
using UnityEngine;

public class CollectorObject : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(true);
    }
}
