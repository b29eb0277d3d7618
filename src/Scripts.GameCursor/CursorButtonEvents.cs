/*
 * Event that carries a CursorButtonEventType subtype and, as its target, the CursorButton that
 * raised it.
 */
using Belmera.Common.Events;

namespace GameCursor
{
    public class CursorButtonEvent : BaseEvent<CursorButtonEventType, CursorButton>
    {
        public CursorButtonEvent(CursorButtonEventType subtype, CursorButton target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
