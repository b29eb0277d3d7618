/*
 * Event with the single subtype ClickToStart. Its constructor sets only the subtype and assigns no
 * target object.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;

namespace Level
{
    public enum StartGameButtonEventType
    {
        ClickToStart
    }

    public class StartGameButtonEvent : BaseEvent<StartGameButtonEventType, LevelObject>
    {
        public StartGameButtonEvent(StartGameButtonEventType subtype)
        {
            EventSubtype = subtype;
        }
    }
}
