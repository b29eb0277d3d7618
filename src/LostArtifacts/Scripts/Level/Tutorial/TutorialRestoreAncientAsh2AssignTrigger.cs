/*
 * Trigger asset type for TutorialRestoreAncientAsh2AssignEvent; assets come from the Create menu
 * path in the attribute and take fileName as their default name.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialRestoreAncientAsh2Assign", 
        fileName = "TutorialRestoreAncientAsh2AssignTrigger")]
    public class TutorialRestoreAncientAsh2AssignTrigger :
        Trigger<TutorialRestoreAncientAsh2AssignEvent, TutorialRestoreAncientAsh2AssignEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialRestoreAncientAsh2AssignEvent triggerEvent, 
            TriggerHandler<TutorialRestoreAncientAsh2AssignEvent, TutorialRestoreAncientAsh2AssignEventType, GameObject> triggerHandler)
        {
            // Always true, so neither the event's GameObject target nor its subtype can make this
            // trigger fail.
            return true;
        }
    }
}
