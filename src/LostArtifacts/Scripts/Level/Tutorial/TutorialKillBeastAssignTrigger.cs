/*
 * Trigger asset type for TutorialKillBeastAssignEvent, created through the Create menu path given
 * in the attribute.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/TutorialKillBeastAssign", 
        fileName = "TutorialKillBeastAssignTrigger")]
    public class TutorialKillBeastAssignTrigger :
        Trigger<TutorialKillBeastAssignEvent, TutorialKillBeastAssignEventType, GameObject>
    {
        public override bool EventFitsConditions(TutorialKillBeastAssignEvent triggerEvent, 
            TriggerHandler<TutorialKillBeastAssignEvent, TutorialKillBeastAssignEventType, GameObject> triggerHandler)
        {
            // Accepts every event without looking at its target GameObject, its subtype or the
            // handler.
            return true;
        }
    }
}
