/*
 * Trigger asset type for TutorialKillTentacleAvailableEvent, created from the Create menu path and
 * default fileName set in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialKillTentacleAvailable", 
        fileName = "TutorialKillTentacleAvailableTrigger")]
    public class TutorialKillTentacleAvailableTrigger :
        Trigger<TutorialKillTentacleAvailableEvent, TutorialKillTentacleAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialKillTentacleAvailableEvent triggerEvent, 
            TriggerHandler<TutorialKillTentacleAvailableEvent, TutorialKillTentacleAvailableEventType, GameObject> triggerHandler)
        {
            // Every event fits: the check reads neither the event's GameObject target nor its
            // subtype.
            return true;
        }
    }
}
