/*
 * Holds a level object in chosen states for a set time, then moves it to the state named by the
 * next entry of stateDelays. On each state change of its own object the list is scanned, and the
 * first entry matching the new state with a positive delay starts a timer that switches the state
 * when it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class DelayComponent : MonoBehaviour
{
    [Serializable]
    private struct StateDelay
    {
        [Header("While state of this object equal:")]
        public string State;

        [Header("object will be paused on current state")]
        public float Delay;

        public static bool operator ==(StateDelay s1, StateDelay s2)
        {
            return s1.Delay == s2.Delay && s1.State == s2.State;
        }

        public static bool operator !=(StateDelay s1, StateDelay s2)
        {
            return s1.Delay != s2.Delay || s1.State != s2.State;
        }
    }

    [SerializeField]
    private List<StateDelay> stateDelays;

    private string nextState;

    private LevelObject levelObject;

    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == levelObject && obj.EventSubtype == LevelObjectEventType.STATE_CHANGED)
        {
            // The last entry is never matched and only names a target: entries A/2, B/0, C/0 move
            // A to B after 2 s, and B then stays because its delay is 0.
            for (int i = 0; i < stateDelays.Count - 1; i++)
            {
                StateDelay stateDelay = stateDelays[i];
                if (stateDelay.State == levelObject.CurrentStateName && stateDelay.Delay > 0f)
                {
                    nextState = stateDelays[i + 1].State;
                    // A newer matching state cancels the pending timer, so only the latest delay
                    // applies.
                    StopAllCoroutines();
                    StartCoroutine(WaitSec(stateDelay.Delay));
                    break;
                }
            }
        }
    }

    private IEnumerator WaitSec(float delay)
    {
        yield return new WaitForSeconds(delay);
        Debug.Log(levelObject.CurrentStateName + " => " + nextState, gameObject);
        levelObject.CurrentStateName = nextState;
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
