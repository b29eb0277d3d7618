/*
 * Trigger asset type for TutorialRepairPortalAvailableEvent, created from the Create menu path and
 * default fileName set in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialRepairPortalAvailable", 
        fileName = "TutorialRepairPortalAvailableTrigger")]
    public class TutorialRepairPortalAvailableTrigger :
        Trigger<TutorialRepairPortalAvailableEvent, TutorialRepairPortalAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialRepairPortalAvailableEvent triggerEvent, 
            TriggerHandler<TutorialRepairPortalAvailableEvent, TutorialRepairPortalAvailableEventType, GameObject> triggerHandler)
        {
            // Returns true for every event; its target, subtype and the handler are not inspected.
            return true;
        }
    }
}
