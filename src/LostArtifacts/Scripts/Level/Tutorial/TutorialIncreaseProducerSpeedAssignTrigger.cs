/*
 * Trigger asset type for TutorialIncreaseProducerSpeedAssignEvent; assets come from the Create
 * menu path in the attribute and take fileName as their default name.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialIncreaseProducerSpeedAssign", 
        fileName = "TutorialIncreaseProducerSpeedAssignTrigger")]
    public class TutorialIncreaseProducerSpeedAssignTrigger :
        Trigger<TutorialIncreaseProducerSpeedAssignEvent, TutorialIncreaseProducerSpeedAssignEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialIncreaseProducerSpeedAssignEvent triggerEvent, 
            TriggerHandler<TutorialIncreaseProducerSpeedAssignEvent, TutorialIncreaseProducerSpeedAssignEventType, GameObject> triggerHandler)
        {
            // Returns true for each event, so no target or subtype can fail this trigger's
            // condition.
            return true;
        }
    }
}
