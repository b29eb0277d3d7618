/*
 * Trigger asset type for TutorialRestoreTomatoesFarmAvailableEvent; assets come from the Create
 * menu path in the attribute and take fileName as their default name.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialRestoreTomatoesFarmAvailable", 
        fileName = "TutorialRestoreTomatoesFarmAvailableTrigger")]
    public class TutorialRestoreTomatoesFarmAvailableTrigger :
        Trigger<TutorialRestoreTomatoesFarmAvailableEvent, TutorialRestoreTomatoesFarmAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialRestoreTomatoesFarmAvailableEvent triggerEvent, 
            TriggerHandler<TutorialRestoreTomatoesFarmAvailableEvent, TutorialRestoreTomatoesFarmAvailableEventType, GameObject> triggerHandler)
        {
            // Returns true for each event, so no target or subtype can fail this trigger's
            // condition.
            return true;
        }
    }
}
