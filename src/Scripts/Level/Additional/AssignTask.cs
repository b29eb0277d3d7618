/*
 * When a trigger arrives and the event's target is in targetState, asks TaskManager to add task
 * with taskInitiator as its initiator.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using Task = Belmera.Game.TaskManagement.Task;

public class AssignTask : TriggeredLevelObject
{
    [SerializeField] private string     targetState;
    [SerializeField] private Task       task;
    [SerializeField] private LevelObject taskInitiator;

    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        // The event's Target is checked here, not this component's own level object.
        if (obj.Target.CurrentStateName == targetState)
        {
            SceneSingleton<TaskManager>.Instance.AddTask(taskInitiator, task, null);
        }
    }
}
