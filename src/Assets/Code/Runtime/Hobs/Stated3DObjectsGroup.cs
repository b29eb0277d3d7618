/*
 * Links one LevelObject to every Stated3DObject on this GameObject. On Start, and on each
 * StateChanged event for that LevelObject, it passes the object's current animator state name to
 * all of them.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Stated3DObjectsGroup : MonoBehaviour
{
    private List<Stated3DObject> _statedObjects;

    private LevelObject _levelObject;
    
    // Start is called before the first frame update
    void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(TriggeredEvent);
        _statedObjects = GetComponents<Stated3DObject>().ToList();
        // DisableTools reads CurrentState from _levelObject, so SetLevelObject must be called
        // before Start.
        DisableTools(_levelObject);
    }

    public void SetLevelObject(LevelObject levelObject)
    {
        _levelObject = levelObject;
    }

    private void TriggeredEvent(LevelObjectEvent obj)
    {
        // Events for other level objects are ignored.
        if (obj.Target != _levelObject)
            return;
        if (obj.EventSubtype == LevelObjectEventType.StateChanged)
            DisableTools(obj.Target);
    }

    private void DisableTools(LevelObject levelObject)
    {
        foreach (var stated3DObject in _statedObjects)
        {
            stated3DObject.CheckState(levelObject.CurrentState.AnimatorStateName);
        }
    }

    private void OnEnable()
    {
        // _statedObjects is null until Start runs. This keeps the first enable from registering
        // the listener before Start registers it.
        if (_statedObjects != null)
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(TriggeredEvent);
        }
    }

    private void OnDisable()
    {
        // The null check covers teardown, when the EventManager may already be gone.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(TriggeredEvent);
    }
}
