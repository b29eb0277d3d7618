/*
 * Adds one to a quest's progress each time the task manager reports that a task from the
 * configured list has completed. It subscribes to task events in Start and unsubscribes in
 * OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;

public class QuestController : MonoBehaviour
{
    [SerializeField]
    private QuestTable quest;
    [SerializeField]
    private List<Task> acceptableTasks;

    private void Start()
    {
        EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
    }
 
    private void OnTaskEvent(TaskInQueueEvent taskEvent)
    {
        if(taskEvent.EventSubtype == TaskManagerEventType.TaskCompleted)
        {
            if (acceptableTasks.Contains(taskEvent.Target.Task))
            {
                // QuestTable.AddCount ignores the step while not all of the quest's achievements
                // are complete.
                quest.AddCount();
                Debug.Log(gameObject.name + " add quest count");
            }
        }
    }

    private void OnDestroy()
    {
        // The null-conditional skips removal when no EventManager instance exists.
        EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }
}
