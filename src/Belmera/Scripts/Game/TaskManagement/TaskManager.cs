using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    public enum TaskManagerEventType
    {
        TaskAdded,
        TaskStarted,
        TASK_COMPLETED,
        REMOVED,
        STARTED = TaskStarted,
        TASK_IS_STARTED = TaskStarted,
        Activated = TaskStarted,
        TaskMovedToFirstPosition = TaskStarted,
        TaskCompleted = TASK_COMPLETED,
        TaskFinished = TASK_COMPLETED,
        Finished = TASK_COMPLETED,
        TaskEnded = TASK_COMPLETED,
        TaskExecuted = TASK_COMPLETED,
        TaskProgressComplete = TASK_COMPLETED,
        TASK_CANCELLED = REMOVED,
        TaskDuplicated = REMOVED
    }

    /// <summary>
    /// A task was queued, taken by its workers, completed, or removed from the queue (cancelled).
    /// </summary>
    public class TaskInQueueEvent : BaseEvent<TaskManagerEventType, TaskInQueue>
    {
        public TaskInQueueEvent(TaskManagerEventType subtype, TaskInQueue target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// An ordered task: the object it was ordered on (the initiator, whose work place the workers go to), its target, the
    /// costs paid for it and the workers who carry it out.
    /// </summary>
    public class TaskInQueue
    {
        public TaskInQueue(LevelObject.LevelObject initiator, Task task, LevelObject.LevelObject target, List<TaskCost> resourceCosts)
        {
            Initiator = initiator;
            Task = task;
            Target = target;
            ResourceCosts = resourceCosts;
        }

        public LevelObject.LevelObject Initiator { get; }

        public LevelObject.LevelObject Target { get; }

        public Task Task { get; }

        public List<TaskCost> ResourceCosts { get; }

        public List<WorkerComponent> Workers { get; } = new List<WorkerComponent>();
    }

    /// <summary>
    /// The queue of the player's orders. Adding a task pays its costs from the level's resources, and cancelling it before its
    /// work is done gives them back; a queued task starts as soon as enough free workers of its kind can reach a free waypoint
    /// of its work place, and the workers carry it out.
    /// </summary>
    public class TaskManager : SceneSingleton<TaskManager>
    {
        private readonly List<TaskInQueue> _queue = new List<TaskInQueue>();

        public IReadOnlyList<TaskInQueue> Queue => _queue;

        public TaskInQueue AddTask(LevelObject.LevelObject initiator, Task task, LevelObject.LevelObject target)
        {
            List<TaskCost> costs = task.GetCurrentCosts(initiator).Where(c => !(c.Resource is WorkerResource)).ToList();
            foreach (TaskCost cost in costs)
            {
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(cost.Resource, -cost.ResourceCount);
            }
            var taskInQueue = new TaskInQueue(initiator, task, target != null ? target : initiator, costs);
            _queue.Add(taskInQueue);
            Dispatch(TaskManagerEventType.TaskAdded, taskInQueue);
            return taskInQueue;
        }

        private void Update()
        {
            if (SceneSingleton<Level.Level>.Instance.Paused)
            {
                return;
            }
            foreach (TaskInQueue taskInQueue in _queue.Where(t => t.Workers.Count == 0).ToList())
            {
                TryStart(taskInQueue);
            }
        }

        private void TryStart(TaskInQueue taskInQueue)
        {
            var work = taskInQueue.Initiator.GetComponent<WorkComponent>();
            if (work == null || work.Active)
            {
                return;
            }
            var workers = new List<WorkerComponent>();
            foreach (TaskCost cost in taskInQueue.Task.GetCurrentCosts(taskInQueue.Initiator).Where(c => c.Resource is WorkerResource))
            {
                List<WorkerComponent> free = FindObjectsOfType<WorkerComponent>().Where(w => w.IsFree && w.WorkerResource == cost.Resource && !workers.Contains(w)).ToList();
                if (free.Count < cost.ResourceCount)
                {
                    return;
                }
                workers.AddRange(free.Take((int)cost.ResourceCount));
            }
            if (workers.Count == 0 || workers.Any(w => work.GetNearestFreeWaypointWithDistance(w.BasePoint.AffectedEdges).nearestWaypoint == null))
            {
                return;
            }
            taskInQueue.Workers.AddRange(workers);
            work.Take(taskInQueue);
            Dispatch(TaskManagerEventType.TaskStarted, taskInQueue);
            foreach (WorkerComponent worker in workers)
            {
                worker.GoToWork(taskInQueue, work);
            }
        }

        // The work of the task is done: it leaves the queue.
        public void CompleteTask(TaskInQueue taskInQueue)
        {
            _queue.Remove(taskInQueue);
            Dispatch(TaskManagerEventType.TASK_COMPLETED, taskInQueue);
        }

        public void CancelTask(TaskInQueue taskInQueue)
        {
            if (taskInQueue == null || !_queue.Remove(taskInQueue))
            {
                return;
            }
            foreach (TaskCost cost in taskInQueue.ResourceCosts)
            {
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(cost.Resource, cost.ResourceCount);
            }
            taskInQueue.Initiator.GetComponent<WorkComponent>()?.Release(taskInQueue);
            foreach (WorkerComponent worker in taskInQueue.Workers)
            {
                worker.GoToBase();
            }
            Dispatch(TaskManagerEventType.REMOVED, taskInQueue);
        }

        public void CancelAll()
        {
            foreach (TaskInQueue taskInQueue in _queue.ToList())
            {
                CancelTask(taskInQueue);
            }
        }

        private static void Dispatch(TaskManagerEventType subtype, TaskInQueue taskInQueue)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TaskInQueueEvent(subtype, taskInQueue));
        }
    }
}
