/*
 * When the configured task completes, asks the CheckTaskAvailable on this GameObject to switch its
 * worker resource to targetResource.
 */
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Belmera.Utils.Singleton;
using Task = Belmera.Game.TaskManagement.Task;

public class WRSwap : MonoBehaviour
{
    [SerializeField] private Resource targetResource;
    [SerializeField] private Task task;
    
    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTask);
    }
    
    private void OnDisable()
    {
        // The ?. operator skips the removal when no EventManager instance exists.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTask);
    }

    private void OnTask(TaskInQueueEvent obj)
    {
        if (obj.EventSubtype != TaskManagerEventType.TASK_COMPLETED)
            return;
        if (obj.Target.Task == task)
        {
            GetComponent<CheckTaskAvailable>().ChangeWorkerResource(targetResource);
        }
    }
}
