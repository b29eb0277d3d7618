/*
 * Trigger asset for TutorialBuildDruidHutAvailableEvent, created from the asset menu.
 * EventFitsConditions always returns true, so every event of this type passes no matter its
 * subtype, target or handler.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialBuildDruidHutAvailable", fileName = "TutorialBuildDruidHutAvailableTrigger")]
    public class
        TutorialBuildDruidHutAvailableTrigger : Trigger<TutorialBuildDruidHutAvailableEvent, TutorialBuildDruidHutAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialBuildDruidHutAvailableEvent triggerEvent,
            TriggerHandler<TutorialBuildDruidHutAvailableEvent, TutorialBuildDruidHutAvailableEventType, GameObject> triggerHandler)
        {
            return true;
        }
    }
}
