/*
 * Fires a one-time reward when a set of level objects are in chosen states. After any object's use
 * ends, it counts the targets that are in their target state. When the count equals targetCount,
 * it gives one resourceForTrigger, sets epicLevelObject to its state and unsubscribes.
 */
using Level;
using Belmera.Game.Resources;
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;

public class EpicLift : MonoBehaviour
{
    [SerializeField] System.Collections.Generic.List<ObjectState> targets;
    [SerializeField] int targetCount;
    [SerializeField] Resource resourceForTrigger;
    [SerializeField] ObjectState epicLevelObject;
    bool isActivated = false;
    /// <summary>
    /// Pairs a level object with a state name; IsRightState compares the object's current state
    /// with it, and SetState applies it.
    /// </summary>
    [System.Serializable]
    public struct ObjectState
    {
        public LevelObject TargetObject;
        public string TargetState;

        [HideInInspector]
        public bool IsRightState => TargetObject.CurrentStateName == TargetState;

        public void SetState()
        {
            TargetObject.CurrentStateName = TargetState;
        }
    }

    void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (isActivated)
        {
            return;
        }
        // Events are not filtered by target, so any object's finished use triggers the check.
        if (levelObjectEvent.EventSubtype == LevelObjectEventType.UseEnded)
        {
            int rightStates = 0;
            foreach (var targetState in targets)
            {
                if (targetState.IsRightState)
                {
                    rightStates += 1;
                }
            }

            // The match must be exact: with three targets and targetCount 2, having all three in
            // place gives 3 and does not fire.
            if (rightStates == targetCount)
            {
                isActivated = true;
                Debug.Log("Epic!");
                (SceneSingleton<Belmera.Game.Level.Level>.Instance as LostArtifactsLevel).AddResources(resourceForTrigger, 1);
                epicLevelObject.SetState();
                // Called directly to remove the listener; isActivated also blocks any later event.
                OnDestroy();
            }
        }
    }
    
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
