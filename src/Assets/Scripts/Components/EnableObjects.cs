/*
 * Turns on the listed objects one per EnableObject call, in list order, each after
 * delayBeforeEnable seconds; the list is reversed at Start, so taking the last element yields the
 * first one listed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnableObjects : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> objects;

    [SerializeField]
    private float delayBeforeEnable;

    private void Start()
    {
        objects.Reverse();
    }

    public void EnableObject()
    {
        StartCoroutine(EnableWithDelay());
    }

    private IEnumerator EnableWithDelay()
    {
        yield return new WaitForSeconds(delayBeforeEnable);
        if (objects.Count > 0)
        {
            objects.Last().SetActive(true);
            objects.Remove(objects.Last());
        }
    }
}
