using Belmera.Common.Events;

namespace Belmera.Game.Level
{
    public enum LevelEventType
    {
        LEVEL_LOADED,
        STARTED,
        WinLevel,
        LevelClosed,
        LevelStartedEvent = STARTED
    }

    /// <summary>
    /// The level was loaded, started, won or closed.
    /// </summary>
    public class LevelEvent : BaseEvent<LevelEventType, Level>
    {
        public LevelEvent(LevelEventType subtype, Level target = null)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// Where a dialog or a tutorial shows its speaker.
    /// </summary>
    public enum Position
    {
        STANDARD,
        Left,
        Right
    }
}
