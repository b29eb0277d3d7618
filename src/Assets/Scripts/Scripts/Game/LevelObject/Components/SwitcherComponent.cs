/*
 * Switches a target level object into a configured state when a queued task of the watched kind is
 * activated on this GameObject. An Activated task event passes through two checks, first the task
 * type and then the task's target object, before the state is set.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class SwitcherComponent : MonoBehaviour
{
    [Header("Отслеживаемая задача")]
    [SerializeField] private Task turnOff;
    [Header("Состояние, в которое нужно переключить объект")]
    [SerializeField] private string state = "Idle 2";
    [Header("Целевой объект")]
    [SerializeField] private LevelObject targetObject;
    

    private void OnEnable()
    {
        EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private void OnDisable()
    {
        EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
    {
        if (taskInQueueEvent.EventSubtype != TaskManagerEventType.Activated)
            return;
        
        if (taskInQueueEvent.Target.Task != turnOff)
            return;

        TurnOff(taskInQueueEvent.Target);
    }

    private void TurnOff(TaskInQueue obj)
    {
        // Activations of the same task on other GameObjects are ignored, so only the instance the
        // task targets switches its target object.
        if (obj.Target.gameObject != gameObject)
            return;

        targetObject.CurrentStateName = state;
    }
}
