using Belmera.Common.Events;
using Belmera.Game.Resources;

namespace Level
{
    public class NoResourceEvent : BaseEvent<NoResourceEventType, Resource>
    {
        public NoResourceEvent(NoResourceEventType subtype, Resource target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
