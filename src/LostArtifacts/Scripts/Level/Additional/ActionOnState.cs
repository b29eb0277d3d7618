/*
 * After each trigger, if its LevelObject is in targetState, invokes _event after delay seconds of
 * real time.
 */
using System.Collections;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using UnityEngine.Events;
using UnityEngine;

public class ActionOnState : TriggeredLevelObject
{

    [SerializeField] private UnityEvent _event;
    [SerializeField] private float delay;
    [SerializeField] private string targetState;

    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        // The base handling runs before the state check.
        base.TriggeredEvent(obj);

        if (levelObject.CurrentStateName == targetState)
        {
            StartCoroutine(DoAction());
        }
    }

    private IEnumerator DoAction()
    {
        // Uses real time, so a timeScale of 0 does not hold the event back.
        yield return new WaitForSecondsRealtime(delay);

        _event.Invoke();

    }
}
