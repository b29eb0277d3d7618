using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    public enum WorkComponentEventType
    {
        ComponentStarting,
        WorkProgressChanged,
        TaskComplete,
        WorkComponentFinished,
        WorkStarted = ComponentStarting,
        PROGRESS_CHANGED = WorkProgressChanged,
        WorkStateEnded = TaskComplete
    }

    /// <summary>
    /// The workers of a task are all at the work place and the work begins, goes on, or is done.
    /// </summary>
    public class WorkComponentEvent : BaseEvent<WorkComponentEventType, WorkComponent>
    {
        public WorkComponentEvent(WorkComponentEventType subtype, WorkComponent target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// The nearest free waypoint of a work place (its place on the nav graph; null when none can be reached) and the way to it.
    /// </summary>
    public class NearestWaypoint
    {
        public NearestWaypoint(IReadOnlyDictionary<int, float[]> waypoint, float distance)
        {
            nearestWaypoint = waypoint;
            this.distance = distance;
        }

        public IReadOnlyDictionary<int, float[]> nearestWaypoint { get; }

        public float distance { get; }

        public IReadOnlyDictionary<int, float[]> Item1 => nearestWaypoint;

        public IReadOnlyDictionary<int, float[]> WayPoint => nearestWaypoint;
    }

    /// <summary>
    /// What the workers bring back to the base from a work that leaves the object in a state.
    /// </summary>
    [Serializable]
    public class WorkResult
    {
        [SerializeField]
        private string _stateName;

        [SerializeField]
        private List<ResourceValue> _resources = new List<ResourceValue>();

        public string StateName => _stateName;

        public List<ResourceValue> Resources => _resources;
    }

    /// <summary>
    /// The place where workers carry out the tasks ordered on a level object: its waypoints on the nav graph, one worker each.
    /// When all the workers of a task are there, the work takes the task's time; then the object enters the task's target
    /// state and the workers go back to their base with what the work gives.
    /// </summary>
    public class WorkComponent : MonoBehaviour
    {
        [SerializeField]
        private List<NavGraphPoint> _waypoints = new List<NavGraphPoint>();

        [SerializeField]
        private List<WorkResult> _workResults = new List<WorkResult>();

        private readonly List<NavGraphPoint> _occupied = new List<NavGraphPoint>();
        private TaskInQueue _currentTask;
        private int _arrived;
        private float _progress;
        private bool _workStarted;

        public LevelObject LevelObject => GetComponent<LevelObject>();

        // The task at work here, or else the first order queued on the object.
        public TaskInQueue CurrentTask => _currentTask ?? SceneSingleton<TaskManager>.Instance.Queue.FirstOrDefault(t => t.Initiator == LevelObject);

        public bool Active => _currentTask != null;

        public bool WorkStarted => _workStarted;

        public float WorkTime => _currentTask?.Task.WorkTime ?? 0f;

        public float WorkProgress => _progress;

        public NavGraphPoint GetWorkpoint()
        {
            return _waypoints.FirstOrDefault();
        }

        /// <summary>
        /// The nearest waypoint that can be reached from a place: only a free one with checkForOccupants, none while the
        /// work place is busy with checkTarget; with ignoreBlocked, the way to any of them, through blocked edges too.
        /// </summary>
        public NearestWaypoint GetNearestFreeWaypointWithDistance(IReadOnlyDictionary<int, float[]> edges, bool ignoreBlocked = false, bool checkForOccupants = true, bool checkTarget = true)
        {
            NavGraphPoint nearest = FindNearest(edges, ignoreBlocked, checkForOccupants, checkTarget, out float distance);
            return new NearestWaypoint(nearest?.AffectedEdges, distance);
        }

        private NavGraphPoint FindNearest(IReadOnlyDictionary<int, float[]> edges, bool ignoreBlocked, bool checkForOccupants, bool checkTarget, out float distance)
        {
            NavGraphPoint nearest = null;
            distance = float.MaxValue;
            if (checkTarget && _currentTask != null && !ignoreBlocked)
            {
                return null;
            }
            foreach (NavGraphPoint waypoint in _waypoints.Where(w => !checkForOccupants || ignoreBlocked || !_occupied.Contains(w)))
            {
                float length = SceneSingleton<NavGraph.NavGraph>.Instance.GetPath(edges, waypoint.AffectedEdges, null, ignoreBlocked);
                if (length < distance)
                {
                    distance = length;
                    nearest = waypoint;
                }
            }
            return nearest;
        }

        public IEnumerable<ResourceValue> GetResourcesForWorker(string stateName)
        {
            return _workResults.Find(r => r.StateName == stateName)?.Resources ?? Enumerable.Empty<ResourceValue>();
        }

        public bool HasResorcesForWorker()
        {
            return GetResourcesForWorker(LevelObject.CurrentStateName).Any();
        }

        public void CancelCurrentTask()
        {
            SceneSingleton<TaskManager>.Instance.CancelTask(_currentTask);
        }

        // The work place is given to a task that is starting.
        public void Take(TaskInQueue taskInQueue)
        {
            _currentTask = taskInQueue;
            _arrived = 0;
            _progress = 0f;
            _workStarted = false;
        }

        // The waypoint a worker of the current task goes to: the nearest free one from its base.
        public NavGraphPoint OccupyWaypoint(IReadOnlyDictionary<int, float[]> from)
        {
            NavGraphPoint waypoint = FindNearest(from, false, true, false, out float _);
            _occupied.Add(waypoint);
            return waypoint;
        }

        public void Release(TaskInQueue taskInQueue)
        {
            if (_currentTask == taskInQueue)
            {
                _currentTask = null;
                _occupied.Clear();
                _workStarted = false;
                _progress = 0f;
            }
        }

        public void Arrive(WorkerComponent worker)
        {
            if (_currentTask == null || !_currentTask.Workers.Contains(worker) || ++_arrived < _currentTask.Workers.Count)
            {
                return;
            }
            _workStarted = true;
            Dispatch(WorkComponentEventType.ComponentStarting);
        }

        private void Update()
        {
            if (!_workStarted || SceneSingleton<Level.Level>.Instance.Paused)
            {
                return;
            }
            _progress = WorkTime <= 0f ? 1f : Mathf.Min(1f, _progress + Time.deltaTime / WorkTime);
            Dispatch(WorkComponentEventType.WorkProgressChanged);
            if (_progress >= 1f)
            {
                Finish();
            }
        }

        private void Finish()
        {
            TaskInQueue task = _currentTask;
            Release(task);
            // The work's end is told before the new state starts what follows it, such as a producer's own progress bar.
            Dispatch(WorkComponentEventType.WorkComponentFinished);
            if (!string.IsNullOrEmpty(task.Task.TargetState))
            {
                LevelObject.SetState(task.Task.TargetState);
            }
            List<ResourceValue> resources = GetResourcesForWorker(LevelObject.CurrentStateName).ToList();
            Dispatch(WorkComponentEventType.TaskComplete);
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.TaskFinished, LevelObject));
            SceneSingleton<TaskManager>.Instance.CompleteTask(task);
            foreach (WorkerComponent worker in task.Workers)
            {
                worker.GoToBase(worker == task.Workers[0] ? resources : null);
            }
        }

        private void Dispatch(WorkComponentEventType subtype)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new WorkComponentEvent(subtype, this));
        }
    }
}
