/*
 * Tracks a producer's cycle against its level object's state. Entering a producing state starts
 * progress from 0, Update advances it at a bonus-scaled speed, and reaching 1 switches the object
 * to the produced state. Leaving the produced state afterwards resets the cycle and notifies
 * ProductionPickHandler. Each step is also dispatched as an ObjectProducerEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    /// <summary>
    /// Produces its product over time while its object is in a producing state (faster with SpeedModifier and the level's
    /// producer speed bonuses). A product ready puts the object in its produced state, whose task sends a worker to pick it up
    /// at the out position (the pallet) and carry it to the base.
    /// </summary>
    public class ObjectProducerComponent : MonoBehaviour
    {
        /// <summary>
        /// Static, so one handler serves every producer; it is invoked with the producer whose
        /// object leaves the produced state after producing.
        /// </summary>
        public static Action<ObjectProducerComponent> ProductionPickHandler;

        [SerializeField]
        private List<string> _produceStates = new List<string>();

        [SerializeField]
        private string _producedState;

        [SerializeField]
        private float _produceTime = 10f;

        [SerializeField]
        private NavGraphPoint _outPosition;

        [SerializeField]
        private string _baseTag = "Main Base";

        /// <summary>
        /// ObjectInit doubles as idle; Produce while progressing; ResourceProduced while the
        /// finished product waits.
        /// </summary>
        private ObjectProducerEventType _producerState = ObjectProducerEventType.ObjectInit;
        private bool _initialized;

        public LevelObject LevelObject => GetComponent<LevelObject>();

        public bool Active => _producerState == ObjectProducerEventType.Produce;

        public ObjectProducerEventType ProducerState => _producerState;

        public NavGraphPoint OutPosition => _outPosition;

        public NavGraphPoint BasePosition => GameObject.FindGameObjectWithTag(_baseTag).GetComponent<NavGraphPoint>();

        public float Progress { get; set; }

        public float SpeedModifier { get; set; } = 1f;

        public NavGraphPoint GetProducrionPoint()
        {
            // null until Start has run.
            return _initialized ? _outPosition : null;
        }

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            _initialized = true;
            Dispatch(ObjectProducerEventType.ObjectInit);
            CheckState();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != LevelObject)
            {
                return;
            }
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged)
            {
                return;
            }
            // The produced state is left, so the cycle resets before CheckState may start a new
            // one.
            if (_producerState == ObjectProducerEventType.ResourceProduced && LevelObject.CurrentStateName != _producedState)
            {
                _producerState = ObjectProducerEventType.ObjectInit;
                ProductionPickHandler?.Invoke(this);
                Dispatch(ObjectProducerEventType.ResourceMadeUnavailable);
            }
            CheckState();
        }

        private void CheckState()
        {
            // Moving between two producing states keeps _producerState at Produce, so progress is
            // not reset.
            bool producing = _produceStates.Contains(LevelObject.CurrentStateName);
            if (producing && _producerState != ObjectProducerEventType.Produce)
            {
                _producerState = ObjectProducerEventType.Produce;
                Progress = 0f;
                Dispatch(ObjectProducerEventType.Start);
            }
            else if (!producing && _producerState == ObjectProducerEventType.Produce)
            {
                // Leaving production early ends the cycle; Progress keeps its value until the next
                // start sets it to 0.
                _producerState = ObjectProducerEventType.ObjectInit;
                Dispatch(ObjectProducerEventType.ProduceStateEnded);
            }
        }

        private void Update()
        {
            var level = SceneSingleton<Level.Level>.Instance;
            // Production waits for the level to start and pauses with it; it does not stop on
            // level completion.
            if (_producerState != ObjectProducerEventType.Produce || !level.Started || level.Paused)
            {
                return;
            }
            // Multiplies SpeedModifier by each active speed bonus: 1 with bonuses of 2 and 1.5
            // gives 3, so a 10 s produce time takes about 3.3 s.
            float speed = level.GetBonuses<ResourceValueProducerSpeedBonus>().Aggregate(SpeedModifier, (s, b) => s * b.SpeedModifier);
            // Clamped at 1, so one long frame cannot overshoot.
            Progress = Mathf.Min(1f, Progress + Time.deltaTime * speed / _produceTime);
            Dispatch(ObjectProducerEventType.ProgressChanged);
            if (Progress >= 1f)
            {
                // Set before SetState, so any StateChanged handling of the produced state finds
                // ResourceProduced and keeps the cycle.
                _producerState = ObjectProducerEventType.ResourceProduced;
                Dispatch(ObjectProducerEventType.ProduceStateEnded);
                Dispatch(ObjectProducerEventType.ResourceProduced);
                LevelObject.SetState(_producedState);
            }
        }

        private void Dispatch(ObjectProducerEventType subtype)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(subtype, this));
        }
    }
}
