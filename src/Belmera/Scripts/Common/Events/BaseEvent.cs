namespace Belmera.Common.Events
{
    /// <summary>
    /// A common type for events of any subtype and target.
    /// </summary>
    public interface IEvent
    {
    }

    /// <summary>
    /// An event of a subtype about a target; listeners subscribe by the event's class.
    /// </summary>
    public abstract class BaseEvent<TSubtype, TTarget> : IEvent
    {
        public TSubtype EventSubtype { get; set; }

        public TTarget Target { get; set; }
    }
}
