using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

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
    /// Fires on the level's events of its subtype: a level's end trigger fires when it is won.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Triggers/LevelEventTrigger")]
    public class LevelEventTrigger : Trigger<LevelEvent, LevelEventType, Level>
    {
        public override bool EventFitsConditions(LevelEvent triggerEvent, TriggerHandler<LevelEvent, LevelEventType, Level> triggerHandler)
        {
            return true;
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
