using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Triggers
{
    public interface ITriggerHandler
    {
        void Start();

        void Stop();
    }

    public enum TriggerHandlerEventType
    {
        HANDLER_COMPLETED,
        Activated = HANDLER_COMPLETED,
        TimerHandlerCompleted = HANDLER_COMPLETED
    }

    /// <summary>
    /// A trigger's handler heard an event that fits its trigger.
    /// </summary>
    public class TriggerHandlerEvent : BaseEvent<TriggerHandlerEventType, ITriggerHandler>
    {
        public TriggerHandlerEvent(TriggerHandlerEventType subtype, ITriggerHandler target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// A condition on the game's events, set up as an asset; each user listens through a handler of its own.
    /// </summary>
    public abstract class BaseTrigger : ScriptableObject
    {
        public abstract ITriggerHandler GetHandler();
    }

    /// <summary>
    /// A trigger on the events of one class and subtype, with conditions of its own on the event.
    /// </summary>
    public abstract class Trigger<TEvent, TSubtype, TTarget> : BaseTrigger where TEvent : BaseEvent<TSubtype, TTarget>
    {
        [SerializeField]
        private TSubtype _eventSubtype;

        public TSubtype EventSubtype => _eventSubtype;

        public override ITriggerHandler GetHandler()
        {
            return new TriggerHandler<TEvent, TSubtype, TTarget>(this);
        }

        public abstract bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TSubtype, TTarget> triggerHandler);
    }

    /// <summary>
    /// Once started, hears the trigger's events and tells when one fits, until it is stopped.
    /// </summary>
    public class TriggerHandler<TEvent, TSubtype, TTarget> : ITriggerHandler where TEvent : BaseEvent<TSubtype, TTarget>
    {
        private readonly Trigger<TEvent, TSubtype, TTarget> _trigger;

        public TriggerHandler(Trigger<TEvent, TSubtype, TTarget> trigger)
        {
            _trigger = trigger;
        }

        public Trigger<TEvent, TSubtype, TTarget> Trigger => _trigger;

        public void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<TEvent>(OnEvent);
        }

        public void Stop()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TEvent>(OnEvent);
        }

        private void OnEvent(TEvent triggerEvent)
        {
            if (Equals(triggerEvent.EventSubtype, _trigger.EventSubtype) && _trigger.EventFitsConditions(triggerEvent, this))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.HANDLER_COMPLETED, this));
            }
        }
    }
}
