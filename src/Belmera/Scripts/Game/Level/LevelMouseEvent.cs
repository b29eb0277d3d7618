using Belmera.Common.Events;

namespace Belmera.Game.Level
{
    public enum LevelMouseEventType
    {
        CLICK,
        ClickEmpty,
        Enter,
        Exit,
        LevelObjectClicked = CLICK,
        ClickTarget = CLICK,
        LevelObjectEntered = Enter,
        MouseExit = Exit
    }

    /// <summary>
    /// The mouse clicked, entered or left something of the level (a level object, or nothing).
    /// </summary>
    public class LevelMouseEvent : BaseEvent<LevelMouseEventType, object>
    {
        public LevelMouseEvent(LevelMouseEventType subtype, object target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }
}
