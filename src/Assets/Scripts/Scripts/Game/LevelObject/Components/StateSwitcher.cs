/*
 * Drives another level object from this one's state. After each StateChanged event for this
 * object, the pairs are scanned in list order and the first pair whose State1 equals the new state
 * sets the target's state to State2.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class StateSwitcher : MonoBehaviour
{
    [Space]
    [Header("Переключает целевой объект в State2 тогда,\n когда текущий объект переходит в State1")]
    [SerializeField] private List<StatePair> pairsStates;
    [SerializeField] private LevelObject targetObject;
    
    private LevelObject levelObject;

    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();

        EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target != levelObject)
            return;
        
        if (obj.EventSubtype != LevelObjectEventType.StateChanged)
            return;
        
        foreach (StatePair pair in pairsStates)
        {
            // Only the first matching pair applies, so a later pair with the same State1 is never
            // reached. If no pair matches, the target keeps its state.
            if (pair.State1 == levelObject.CurrentStateName)
            {
                targetObject.CurrentStateName = pair.State2;
                return;
            }
        }
    }
    
    private void OnDisable()
    {
        EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    /// <summary>
    /// Marked serializable so the pair list can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    private struct StatePair
    {
        [Header("While state of this object equal:")]
        public string State1;
        [Header("target object will switch to:")]
        public string State2;
    }
}
