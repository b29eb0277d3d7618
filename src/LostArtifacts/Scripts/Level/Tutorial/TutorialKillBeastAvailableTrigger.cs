/*
 * Trigger asset type for TutorialKillBeastAvailableEvent, created from the Create menu path given
 * in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialKillBeastAvailable", 
        fileName = "TutorialKillBeastAvailableTrigger")]
    public class TutorialKillBeastAvailableTrigger :
        Trigger<TutorialKillBeastAvailableEvent, TutorialKillBeastAvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialKillBeastAvailableEvent triggerEvent, 
            TriggerHandler<TutorialKillBeastAvailableEvent, TutorialKillBeastAvailableEventType, GameObject> triggerHandler)
        {
            // Always true, so the event's GameObject target and subtype never decide whether this
            // trigger fits.
            return true;
        }
    }
}
