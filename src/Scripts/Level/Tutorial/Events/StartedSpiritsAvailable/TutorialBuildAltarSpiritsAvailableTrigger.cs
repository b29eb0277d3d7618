/*
 * Asset-menu trigger for TutorialBuildAltarSpiritsAvailableEvent. EventFitsConditions returns true
 * unconditionally, so every event of this type is accepted whatever its subtype or target and
 * whichever handler is passed in.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialBuildAltarSpiritsAvailable", fileName = "TutorialBuildAltarSpiritsAvailableTrigger")]
    public class
        TutorialBuildAltarSpiritsAvailableTrigger : Trigger<TutorialBuildAltarSpiritsAvailableEvent, TutorialBuildAltarSpiritsAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialBuildAltarSpiritsAvailableEvent triggerEvent,
            TriggerHandler<TutorialBuildAltarSpiritsAvailableEvent, TutorialBuildAltarSpiritsAvailableEventType, GameObject> triggerHandler)
        {
            return true;
        }
    }
}
