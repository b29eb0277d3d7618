/*
 * Event for a resource that ran out; BEGIN_BLINK shares NO_RESOURCE's value, so both names compare
 * equal.
 */
using Belmera.Common.Events;
using Belmera.Game.Resources;

namespace Level
{
    public enum NoResourceEventType
    {
        NO_RESOURCE,
        STOP_BLINK,
        BEGIN_BLINK = NO_RESOURCE
    }

    public class NoResourceEvent : BaseEvent<NoResourceEventType, Resource>
    {
        public NoResourceEvent(NoResourceEventType subtype, Resource target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
