/*
 * Trigger asset for start-button events whose condition check always passes, so it accepts every
 * event it is given; it can be created from the editor's asset menu.
 */
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Level
{
    [CreateAssetMenu(menuName = "LostArtifacts/Triggers/StartGameButtonTrigger")]
    public class StartGameButtonTrigger : Trigger<StartGameButtonEvent, StartGameButtonEventType, LevelObject>
    {
        public override bool EventFitsConditions(StartGameButtonEvent triggerEvent, TriggerHandler<StartGameButtonEvent, StartGameButtonEventType, LevelObject> triggerHandler)
        {
            return true;
        }
    }
}
