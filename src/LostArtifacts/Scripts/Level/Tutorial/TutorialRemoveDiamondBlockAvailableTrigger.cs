/*
 * Trigger asset type for TutorialRemoveDiamondBlockAvailableEvent; assets come from the Create
 * menu path in the attribute and take fileName as their default name.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialRemoveDiamondBlockAvailable", 
        fileName = "TutorialRemoveDiamondBlockAvailableTrigger")]
    public class TutorialRemoveDiamondBlockAvailableTrigger :
        Trigger<TutorialRemoveDiamondBlockAvailableEvent, TutorialRemoveDiamondBlockAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialRemoveDiamondBlockAvailableEvent triggerEvent, 
            TriggerHandler<TutorialRemoveDiamondBlockAvailableEvent, TutorialRemoveDiamondBlockAvailableEventType, GameObject> triggerHandler)
        {
            // Returns true for each event, so no target or subtype can fail this trigger's
            // condition.
            return true;
        }
    }
}
