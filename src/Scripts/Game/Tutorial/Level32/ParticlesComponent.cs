/*
 * When the triggering object changes state, invokes the UnityEvent of every pair, in either list,
 * whose State equals the new state name. Both lists are handled alike, and play pairs run before
 * stop pairs.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using UnityEngine;
using UnityEngine.Events;

public class ParticlesComponent : TriggeredLevelObject
{
    [SerializeField] private List<StateActionPair> playStatePairs;
    [SerializeField] private List<StateActionPair> stopStatePairs;

    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        // A state named in several pairs fires each of their events, in list order.
        foreach (var pair in playStatePairs)
        {
            if (obj.Target.CurrentStateName == pair.State)
            {
                pair.UnityEvent.Invoke();
            }
        }
        
        foreach (var pair in stopStatePairs)
        {
            if (obj.Target.CurrentStateName == pair.State)
            {
                pair.UnityEvent.Invoke();
            }
        }
    }
}

/// <summary>
/// Inspector-editable pairing of a state name with the UnityEvent to run when that state is
/// entered.
/// </summary>
[Serializable]
public struct StateActionPair
{
    [SerializeField] private string state;
    [SerializeField] private UnityEvent unityEvent;

    public string State
    {
        get { return state;}
        set { state = value; }
    }
    public UnityEvent UnityEvent
    {
        get { return unityEvent;}
        set { unityEvent = value; }
    }
}
