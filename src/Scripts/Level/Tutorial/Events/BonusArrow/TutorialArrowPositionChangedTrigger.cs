/*
 * Trigger asset for TutorialArrowPositionChangedEvent that can be created from the asset menu. Its
 * EventFitsConditions accepts each incoming event unconditionally and does not inspect the event's
 * subtype, its target or the handler.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialArrowPositionChanged", fileName = "TutorialArrowPositionChangedTrigger")]
    public class TutorialArrowPositionChangedTrigger : Trigger<TutorialArrowPositionChangedEvent, TutorialArrowPositionChangedEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialArrowPositionChangedEvent triggerEvent,
            TriggerHandler<TutorialArrowPositionChangedEvent, TutorialArrowPositionChangedEventType, GameObject> triggerHandler)
        {
            return true;
        }
    }
}
