/*
 * Trigger asset type for TutorialPushLeverAvailableEvent, created from the Create menu path given
 * in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialPushLeverAvailable", 
        fileName = "TutorialPushLeverAvailableTrigger")]
    public class TutorialPushLeverAvailableTrigger :
        Trigger<TutorialPushLeverAvailableEvent, TutorialPushLeverAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialPushLeverAvailableEvent triggerEvent, 
            TriggerHandler<TutorialPushLeverAvailableEvent, TutorialPushLeverAvailableEventType, GameObject> triggerHandler)
        {
            // Every event passes; neither its GameObject target nor its subtype nor the handler is
            // read.
            return true;
        }
    }
}
