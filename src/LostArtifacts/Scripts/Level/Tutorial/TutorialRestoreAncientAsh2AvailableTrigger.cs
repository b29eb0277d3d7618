/*
 * Trigger asset type for TutorialRestoreAncientAsh2AvailableEvent; assets come from the Create
 * menu path in the attribute and take fileName as their default name.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialRestoreAncientAsh2Available", 
        fileName = "TutorialRestoreAncientAsh2AvailableTrigger")]
    public class TutorialRestoreAncientAsh2AvailableTrigger :
        Trigger<TutorialRestoreAncientAsh2AvailableEvent, TutorialRestoreAncientAsh2AvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialRestoreAncientAsh2AvailableEvent triggerEvent, 
            TriggerHandler<TutorialRestoreAncientAsh2AvailableEvent, TutorialRestoreAncientAsh2AvailableEventType, GameObject> triggerHandler)
        {
            // Returns true for each event, so no target or subtype can fail this trigger's
            // condition.
            return true;
        }
    }
}
