/*
 * Trigger asset for TutorialBonusActivatedEvent that can be created from the asset menu.
 * EventFitsConditions returns true for every event, ignoring subtype, target and handler, so any
 * event of this type fits.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialBonusActivated", fileName = "TutorialBonusActivatedTrigger")]
    public class
        TutorialBonusActivatedTrigger : Trigger<TutorialBonusActivatedEvent, TutorialBonusActivatedEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialBonusActivatedEvent triggerEvent,
            TriggerHandler<TutorialBonusActivatedEvent, TutorialBonusActivatedEventType, GameObject> triggerHandler)
        {
            return true;
        }
    }
}
