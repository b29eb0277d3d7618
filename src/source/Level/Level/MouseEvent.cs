/*
 * Event type with a single subtype, Eated, that carries the level object it concerns as its
 * target.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;

namespace Level
{
    public enum MouseEventType
    {
        Eated
    }

    public class MouseEvent : BaseEvent<MouseEventType, LevelObject>
    {
        public MouseEvent(MouseEventType subtype, LevelObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
