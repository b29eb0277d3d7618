using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    public enum ObjectProducerEventType
    {
        ObjectInit,
        Start,
        ProgressChanged,
        Produce,
        ResourceProduced,
        ResourceMadeUnavailable,
        ProduceStateEnded
    }

    /// <summary>
    /// A producer was set up, started, went on, produced its resource, had it picked up, or left its producing state.
    /// </summary>
    public class ObjectProducerEvent : BaseEvent<ObjectProducerEventType, ObjectProducerComponent>
    {
        public ObjectProducerEvent(ObjectProducerEventType subtype, ObjectProducerComponent target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }
}
