/*
 * Trigger asset type for TutorialKillTentacleAssignEvent, made from the Create menu path and
 * default fileName in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialKillTentacleAssign", 
        fileName = "TutorialKillTentacleAssignTrigger")]
    public class TutorialKillTentacleAssignTrigger :
        Trigger<TutorialKillTentacleAssignEvent, TutorialKillTentacleAssignEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialKillTentacleAssignEvent triggerEvent, 
            TriggerHandler<TutorialKillTentacleAssignEvent, TutorialKillTentacleAssignEventType, GameObject> triggerHandler)
        {
            // Returns true for every event; neither its target, its subtype nor the handler is
            // inspected.
            return true;
        }
    }
}
