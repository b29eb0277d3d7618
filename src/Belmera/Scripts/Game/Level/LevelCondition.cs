using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level
{
    public enum LevelConditionEventType
    {
        CountChanged
    }

    /// <summary>
    /// A condition's count changed.
    /// </summary>
    public class LevelConditionEvent : BaseEvent<LevelConditionEventType, LevelCondition>
    {
        public LevelConditionEvent(LevelConditionEventType subtype, LevelCondition target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// Something of the level (a goal, a dialog, a tutorial step) that is met once its trigger has fired the needed number of times.
    /// </summary>
    public abstract class LevelCondition : ScriptableObject
    {
        [SerializeField]
        private BaseTrigger _trigger;

        [SerializeField]
        private int _neededCount = 1;

        private ITriggerHandler _handler;
        private int _currentCount;

        public BaseTrigger Trigger => _trigger;

        public int NeededCount => _neededCount;

        public int CurrentCount => _currentCount;

        public int RemainingCount => Mathf.Max(0, _neededCount - _currentCount);

        public bool IsComplete => _currentCount >= _neededCount;

        public void StartListen()
        {
            StopListen();
            _currentCount = 0;
            if (_trigger == null)
            {
                return;
            }
            _handler = _trigger.GetHandler();
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            _handler.Start();
        }

        public void StopListen()
        {
            if (_handler == null)
            {
                return;
            }
            _handler.Stop();
            _handler = null;
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
        }

        private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (triggerHandlerEvent.Target != _handler)
            {
                return;
            }
            _currentCount++;
            if (IsComplete)
            {
                StopListen();
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.CountChanged, this));
        }
    }

    /// <summary>
    /// A goal of the level; the level stops listening for its goals once it is won.
    /// </summary>
    public abstract class CancelableLevelCondition : LevelCondition
    {
    }
}
