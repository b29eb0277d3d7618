/*
 * Defines the notifications DruidComponent sends: Processing when a countdown starts, Update on
 * each frame of it, and Fire when it ends. Each one carries the level object as its target.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;

namespace Level
{
    public enum DruidEventType
    {
        Update,
        Fire,
        Processing
    }

    public class DruidEvent : BaseEvent<DruidEventType, LevelObject>
    {
        public DruidEvent(DruidEventType subtype, LevelObject target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
