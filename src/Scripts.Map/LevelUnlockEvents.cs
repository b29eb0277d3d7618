/*
 * Event raised when level progress changes. It carries only a LevelUnlockEventType subtype and
 * sets no target.
 */
using Profile;
using Belmera.Common.Events;

namespace Map
{
    public class LevelUnlockEvent : BaseEvent<LevelUnlockEventType, string>
    {
        public LevelUnlockEvent(LevelUnlockEventType levelUnlockEventType)
        {
            EventSubtype = levelUnlockEventType;
        }
    }
}
