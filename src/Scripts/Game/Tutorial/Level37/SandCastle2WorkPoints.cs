/*
 * When task2 completes, moves the taskAV transform to newPoint's position at that moment. Each
 * later completion of task2 moves it again, to wherever newPoint is then.
 */
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Belmera.Utils.Singleton;
using Task = Belmera.Game.TaskManagement.Task;

public class SandCastle2WorkPoints : MonoBehaviour
{
    [SerializeField] private Task task2;
    [SerializeField] private Transform taskAV;
    [SerializeField] private Transform newPoint;

    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTask);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance.RemoveEventListener<TaskInQueueEvent>(OnTask);
    }

    private void OnTask(TaskInQueueEvent obj)
    {
        // Only completion counts; starting task2 leaves taskAV where it is.
        if (obj.EventSubtype != TaskManagerEventType.TASK_COMPLETED)
            return;
        if (obj.Target.Task == task2)
        {
            taskAV.position = newPoint.position;
        }
    }
}
