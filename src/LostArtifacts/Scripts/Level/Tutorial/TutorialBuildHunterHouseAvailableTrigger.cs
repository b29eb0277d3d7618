/*
 * Trigger asset type for TutorialBuildHunterHouseAvailableEvent, created from the Unity Create
 * menu entry named in the attribute below.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialBuildHunterHouseAvailable", 
        fileName = "TutorialBuildHunterHouseAvailableTrigger")]
    public class TutorialBuildHunterHouseAvailableTrigger :
        Trigger<TutorialBuildHunterHouseAvailableEvent, TutorialBuildHunterHouseAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialBuildHunterHouseAvailableEvent triggerEvent, 
            TriggerHandler<TutorialBuildHunterHouseAvailableEvent, TutorialBuildHunterHouseAvailableEventType, GameObject> triggerHandler)
        {
            // Every event passes here: neither the event's GameObject target, its subtype nor the
            // handler is read.
            return true;
        }
    }
}
