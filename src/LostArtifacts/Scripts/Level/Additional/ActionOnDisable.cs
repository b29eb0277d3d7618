/*
 * Invokes the configured UnityEvent each time this component is disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActionOnDisable : MonoBehaviour
{
    [SerializeField] private UnityEvent _event;

    private void OnDisable()
    {
        _event.Invoke();
    }
}
