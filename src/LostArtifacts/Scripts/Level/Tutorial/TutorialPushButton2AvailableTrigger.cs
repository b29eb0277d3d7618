/*
 * Trigger asset type for TutorialPushButton2AvailableEvent, created from the Create menu path and
 * default fileName set in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialPushButton2Available", 
        fileName = "TutorialPushButton2AvailableTrigger")]
    public class TutorialPushButton2AvailableTrigger :
        Trigger<TutorialPushButton2AvailableEvent, TutorialPushButton2AvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialPushButton2AvailableEvent triggerEvent, 
            TriggerHandler<TutorialPushButton2AvailableEvent, TutorialPushButton2AvailableEventType, GameObject> triggerHandler)
        {
            // Returns true for each event, so its target GameObject and subtype never make this
            // trigger fail.
            return true;
        }
    }
}
