/*
 * Event that pairs a TutorialKillTentacleAvailableEventType subtype with a GameObject target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialKillTentacleAvailableEvent : BaseEvent<TutorialKillTentacleAvailableEventType, GameObject>
    {
        public TutorialKillTentacleAvailableEvent(TutorialKillTentacleAvailableEventType subtype, GameObject target)
        {
            // Both arguments land in the inherited properties unchanged, with no check.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
