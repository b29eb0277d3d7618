/*
 * Trigger asset for MouseEvent that passes every event regardless of subtype, target or handler;
 * it can be created from the editor's asset menu.
 */
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Level
{
    [CreateAssetMenuAttribute(menuName = "LostArtifacts/Triggers/MouseTrigger")]
    public class MouseTrigger : Trigger<MouseEvent, MouseEventType, LevelObject>
    {
        public override bool EventFitsConditions(MouseEvent triggerEvent, TriggerHandler<MouseEvent, MouseEventType, LevelObject> triggerHandler)
        {
            return true;
        }
    }
}
