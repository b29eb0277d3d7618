/*
 * Replaces this spot with a gem in one of two modes chosen by isSapphire. The plain mode waits for
 * the configured task to complete. The sapphire mode waits for a work component to reach full
 * progress while its object is in state Fire2 or State3. Destroying the spot disables it, which
 * removes both listeners.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Belmera.Utils.Singleton;

public class GemSpot : MonoBehaviour
{
    [SerializeField] private GameObject gem;
    [SerializeField] private Task task;
    [SerializeField] private bool isSapphire;

    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkEvent);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<EventManager>.Instance.RemoveEventListener<WorkComponentEvent>(OnWorkEvent);
    }

    private void OnTaskEvent(TaskInQueueEvent obj)
    {
        if (isSapphire)
        {
            return;
        }
        
        // The plain mode reacts only to completion of its own task; starts and other tasks are
        // ignored.
        if (obj.EventSubtype != TaskManagerEventType.TASK_COMPLETED)
            return;
        if (obj.Target.Task == task)
        {
            Instantiate(gem, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
    
    private void OnWorkEvent(WorkComponentEvent obj)
    {
        if (isSapphire == false)
        {
            return;
        }
        
        if (obj.EventSubtype != WorkComponentEventType.PROGRESS_CHANGED)
            return;
        
        // Only values above 0.99 count, so 0.995 passes and 0.99 itself does not. The event is
        // matched by progress and state name alone, not by this spot or by the task.
        if (obj.Target.WorkProgress > 0.99f)
        {
            if (obj.Target.LevelObject.CurrentState.Name == "Fire2" 
                    || obj.Target.LevelObject.CurrentState.Name == "State3")
            {
                Instantiate(gem, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }
        }
    }
}
