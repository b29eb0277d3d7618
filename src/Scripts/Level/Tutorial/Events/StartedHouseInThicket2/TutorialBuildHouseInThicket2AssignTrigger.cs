/*
 * Asset-menu trigger for TutorialBuildHouseInThicket2AssignEvent. EventFitsConditions returns true
 * unconditionally, so the check accepts each such event without looking at its subtype, its target
 * or the handler it receives.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialBuildHouseInThicket2Assign", fileName = "TutorialBuildHouseInThicket2AssignTrigger")]
    public class
        TutorialBuildHouseInThicket2AssignTrigger : Trigger<TutorialBuildHouseInThicket2AssignEvent, TutorialBuildHouseInThicket2AssignEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialBuildHouseInThicket2AssignEvent triggerEvent,
            TriggerHandler<TutorialBuildHouseInThicket2AssignEvent, TutorialBuildHouseInThicket2AssignEventType, GameObject> triggerHandler)
        {
            return true;
        }
    }
}
