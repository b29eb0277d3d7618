/*
 * Trigger asset type for TutorialPushButton1AvailableEvent, created from the Create menu path and
 * default fileName set in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialPushButton1Available", 
        fileName = "TutorialPushButton1AvailableTrigger")]
    public class TutorialPushButton1AvailableTrigger :
        Trigger<TutorialPushButton1AvailableEvent, TutorialPushButton1AvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialPushButton1AvailableEvent triggerEvent, 
            TriggerHandler<TutorialPushButton1AvailableEvent, TutorialPushButton1AvailableEventType, GameObject> triggerHandler)
        {
            // Returns true for each event, so its target GameObject and subtype never make this
            // trigger fail.
            return true;
        }
    }
}
