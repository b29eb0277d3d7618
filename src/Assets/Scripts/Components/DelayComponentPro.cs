/*
 * Runs a table of timed state switches: each entry names a state, a delay and a follow-up state.
 * When its own level object enters a listed state with a positive delay, it waits that long and
 * then switches to the follow-up; a follow-up named Destroy removes the GameObject instead. The
 * first matching entry wins, and a new match cancels any pending switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class DelayComponentPro : MonoBehaviour
{
    [Serializable]
    private struct StateDelay
    {
        [Header("While state of this object equal:")]
        public string State1;

        [Header("object will be paused on current state")]
        public float Delay;

        [Header("after that will be switched to:")]
        public string State2;

        public static bool operator ==(StateDelay s1, StateDelay s2)
        {
            return s1.Delay == s2.Delay && s1.State1 == s2.State1 && s1.State2 == s2.State2;
        }

        public static bool operator !=(StateDelay s1, StateDelay s2)
        {
            return s1.Delay != s2.Delay || s1.State1 != s2.State1 || s1.State2 != s2.State2;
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
            // Every entry is scanned, the last included, since each carries its own target state.
            for (int i = 0; i < stateDelays.Count; i++)
            {
                StateDelay stateDelay = stateDelays[i];
                if (stateDelay.State1 == levelObject.CurrentStateName && stateDelay.Delay > 0f)
                {
                    nextState = stateDelay.State2;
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
        // Destroy is a reserved target name: an entry Burnt/3/Destroy removes the object 3 s after
        // it enters Burnt, instead of setting a state.
        if (nextState == "Destroy")
        {
            Destroy(gameObject);
        }
        else
        {
            levelObject.CurrentStateName = nextState;
        }
    }

    private void OnDisable()
    {
        // The listener lives only while the component is enabled; ?. skips removal when no
        // EventManager instance exists.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
