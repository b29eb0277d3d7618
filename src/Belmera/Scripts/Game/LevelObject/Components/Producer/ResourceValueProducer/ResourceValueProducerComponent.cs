/*
 * Pays resources into the level when a level object enters a configured state. Each StateChanged
 * event for this component's object looks up the first matching StateResourceValues, passes each
 * entry to Level.ModifyResourceCount, then dispatches a STATE_CHANGE event. The listener is added
 * in Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    public enum ResourceValueProducerComponentEventType
    {
        STATE_CHANGE
    }

    /// <summary>
    /// A producer's object entered a state that gives resources; the level has got them.
    /// </summary>
    public class ResourceValueProducerComponentEvent : BaseEvent<ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        public ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType subtype, ResourceValueProducerComponent target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// The resources its object gives the level on entering a state.
    /// </summary>
    [Serializable]
    public class StateResourceValues
    {
        [SerializeField]
        private string _stateName;

        [SerializeField]
        private List<ResourceValue> _resourceValues = new List<ResourceValue>();

        public string StateName => _stateName;

        public List<ResourceValue> ResourceValues => _resourceValues;
    }

    /// <summary>
    /// Gives the level resources each time its object enters one of its states.
    /// </summary>
    public class ResourceValueProducerComponent : MonoBehaviour
    {
        [SerializeField]
        private List<StateResourceValues> _states = new List<StateResourceValues>();

        public LevelObject LevelObject => GetComponent<LevelObject>();

        /// <summary>
        /// Set on every state change of the object: the matched list, or null when no entry has the
        /// state's name.
        /// </summary>
        public List<ResourceValue> ResourceValues { get; private set; }

        private void Awake()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != LevelObject || levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged)
            {
                return;
            }
            // Find takes the first entry, so a state named twice uses only its first list.
            ResourceValues = _states.Find(s => s.StateName == LevelObject.CurrentStateName)?.ResourceValues;
            // No event is dispatched for a state that gives nothing, even when an empty entry
            // exists for it.
            if (ResourceValues == null || ResourceValues.Count == 0)
            {
                return;
            }
            foreach (ResourceValue resourceValue in ResourceValues)
            {
                // Each value is added in turn, so negative counts take resources away and
                // persistent ones also reach the player profile.
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resourceValue);
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType.STATE_CHANGE, this));
        }
    }
}
