/*
 * Trigger asset, created from the asset menu, for TutorialBuildHouseInThicket2AvailableEvent. Its
 * EventFitsConditions returns true every time, so the condition check passes every event of this
 * type regardless of subtype, target or handler.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialBuildHouseInThicket2Available", fileName = "TutorialBuildHouseInThicket2AvailableTrigger")]
    public class
        TutorialBuildHouseInThicket2AvailableTrigger : Trigger<TutorialBuildHouseInThicket2AvailableEvent, TutorialBuildHouseInThicket2AvailableEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialBuildHouseInThicket2AvailableEvent triggerEvent,
            TriggerHandler<TutorialBuildHouseInThicket2AvailableEvent, TutorialBuildHouseInThicket2AvailableEventType, GameObject> triggerHandler)
        {
            return true;
        }
    }
}
