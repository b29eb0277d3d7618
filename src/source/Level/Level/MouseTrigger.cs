using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Level
{
    [CreateAssetMenuAttribute(menuName = "LostArtifacts/Triggers/MouseTrigger")]
    public class MouseTrigger : Trigger<DruidEvent, DruidEventType, LevelObject>
    {
        public override bool EventFitsConditions(DruidEvent triggerEvent, TriggerHandler<DruidEvent, DruidEventType, LevelObject> triggerHandler)
        {
            return true;
        }
    }
}
