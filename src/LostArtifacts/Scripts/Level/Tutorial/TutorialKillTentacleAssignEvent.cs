/*
 * Event pairing a TutorialKillTentacleAssignEventType subtype with a GameObject target.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    
    public class TutorialKillTentacleAssignEvent : BaseEvent<TutorialKillTentacleAssignEventType, GameObject>
    {
        public TutorialKillTentacleAssignEvent(TutorialKillTentacleAssignEventType subtype, GameObject target)
        {
            // Target and subtype are stored as passed, with no check.
            Target = target;
            EventSubtype = subtype;
        }
    }
}
