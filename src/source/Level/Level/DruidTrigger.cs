/*
 * Trigger asset for druid events that accepts every event without looking at its subtype, target
 * or handler; it can be created from the editor's asset menu.
 */
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Level
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/DruidTrigger")]
    public class DruidTrigger : Trigger<DruidEvent, DruidEventType, LevelObject>
    {
        public override bool EventFitsConditions(DruidEvent triggerEvent, TriggerHandler<DruidEvent, DruidEventType, LevelObject> triggerHandler)
        {
            return true;
        }
    }
}
