/*
 * Each time the object is enabled, waits delay unscaled seconds and then invokes _event; disabling
 * the object first stops the pending wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ActionOnEnable : MonoBehaviour
{
    [SerializeField] private UnityEvent _event;
    [SerializeField] private float delay;

    private void OnEnable()
    {
        StartCoroutine(DoAction());
    }

    private IEnumerator DoAction()
    {
        yield return new WaitForSecondsRealtime(delay);

        _event.Invoke();
    }
}
