/*
 * Watches LevelObjectEvents. When targetObject reports CURRENT_STATE_CHANGED into targetState, it
 * sets every listed object active, or inactive when inverse is set. It listens from Start until
 * OnDestroy, and subclasses can override each of these steps.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class EnableByObjectState : MonoBehaviour
{
    [SerializeField] protected string targetState;
    [SerializeField] protected LevelObject targetObject;

    [Header("Objects will be enabled")]
    [SerializeField] protected List<GameObject> objects;

    [SerializeField] protected bool             inverse;

    protected virtual void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    protected virtual void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        // Events from other objects or with other subtypes are ignored.
        if (obj.Target == targetObject && obj.EventSubtype == LevelObjectEventType.CURRENT_STATE_CHANGED && targetObject.CurrentStateName == targetState)
        {
            EnableObjects();
        }
    }

    void EnableObjects()
    {
        foreach (var objectToEnable in objects)
        {
            // Setting inverse to true turns this into a disable.
            objectToEnable.SetActive(!inverse);
        }
    }

    protected virtual void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
