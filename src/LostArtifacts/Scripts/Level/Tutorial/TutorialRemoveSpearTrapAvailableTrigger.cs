/*
 * Trigger asset type for TutorialRemoveSpearTrapAvailableEvent; assets come from the Create menu
 * path in the attribute and take fileName as their default name.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialRemoveSpearTrapAvailable", 
        fileName = "TutorialRemoveSpearTrapAvailableTrigger")]
    public class TutorialRemoveSpearTrapAvailableTrigger :
        Trigger<TutorialRemoveSpearTrapAvailableEvent, TutorialRemoveSpearTrapAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialRemoveSpearTrapAvailableEvent triggerEvent, 
            TriggerHandler<TutorialRemoveSpearTrapAvailableEvent, TutorialRemoveSpearTrapAvailableEventType, GameObject> triggerHandler)
        {
            // Always true, so neither the event's target nor its subtype ever makes this trigger
            // fail.
            return true;
        }
    }
}
