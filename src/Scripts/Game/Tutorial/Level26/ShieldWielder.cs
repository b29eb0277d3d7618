/*
 * Hides the shield object once the configured task completes on this GameObject's LevelObject;
 * completions of the same task on other objects are ignored.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Belmera.Utils.Singleton;

public class ShieldWielder : MonoBehaviour
{
    [SerializeField] private Task task;
    [SerializeField] private GameObject shield;
    private LevelObject _levelObject;

    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTask);
        // Fetched again on each enable and compared by reference with the event's target in
        // OnTask.
        _levelObject = GetComponent<LevelObject>();
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTask);
    }

    private void OnTask(TaskInQueueEvent obj)
    {
        if (obj.EventSubtype != TaskManagerEventType.TASK_COMPLETED)
            return;
        if (obj.Target.Task != task)
            return;
        if (obj.Target.Target != _levelObject)
            return;

        shield.SetActive(false);
    }
}
