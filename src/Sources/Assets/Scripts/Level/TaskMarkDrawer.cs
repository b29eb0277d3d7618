/*
 * Places a pooled check-mark icon on the UI over the workpoint of each task added to the task
 * queue, and returns it to the prefab cache when that task finishes, moves to first place or is
 * duplicated. Awake creates the task-to-mark map, finds the object tagged Main Base and subscribes
 * to task queue and level object events; OnDestroy unsubscribes from both. When a mark is created,
 * it turns white if the task's object has a free waypoint found through the base's edges, or else
 * if its state's first task is available. CheckBlockedTasks repeats the waypoint test after every
 * level object TaskFinished event.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Tooltip;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class TaskMarkDrawer : MonoBehaviour
    {
        [SerializeField] private GameObject _checkIcon;
        private CachablePrefab _checkIconCachable;
        /// <summary>
        /// Holds one mark per queued task, keyed by the TaskInQueueEvent target; an entry is
        /// removed as soon as its mark goes back to the cache.
        /// </summary>
        private Dictionary<TaskInQueue, GameObject> _existingMarks;
        private GameObject basePointGameObject;

        private void Awake()
        {
            _existingMarks = new();
            _checkIconCachable = _checkIcon.GetComponent<CachablePrefab>();
            // Looked up once by tag; both the add path and the recheck read its NavGraphPoint, so
            // an object tagged Main Base must exist when this component wakes.
            basePointGameObject = GameObject.FindGameObjectWithTag("Main Base");
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
        }
        
        private void OnLevelObjectEvent(LevelObjectEvent obj)
        {
            if (obj.EventSubtype == LevelObjectEventType.TaskFinished)
            {
                CheckBlockedTasks();
            }
        }
        
        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnTaskManagerEvent(TaskInQueueEvent taskManagerEvent)
        {
            switch (taskManagerEvent.EventSubtype)
            {
                case TaskManagerEventType.TaskAdded:
                    // Marks are taken from the shared PrefabsCache and handed back through
                    // FreeCachedInstance in the removal branch below.
                    var mark = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_checkIconCachable);
                    // Passing false keeps the prefab's local values instead of preserving its
                    // world position under the new parent.
                    mark.transform.SetParent(transform, false);
                    var workComponent = taskManagerEvent.Target.Initiator.GetComponent<WorkComponent>();
                    var workpoint = workComponent.GetWorkpoint();
                    // Screen point of the workpoint plus its Center offset, nudged 0.2 world units
                    // down; e.g. a workpoint at (4,2,0) with Center (0.5,1) projects world
                    // (4.5,2.8,0).
                    mark.transform.position = Camera.main.WorldToScreenPoint(workpoint.transform.position + new Vector3(workpoint.Center.x, workpoint.Center.y) + Vector3.down * 0.2f);
                    mark.transform.localScale = Vector3.one;
                    // Add throws if the same queue entry is announced as added twice.
                    _existingMarks.Add(taskManagerEvent.Target, mark);

                    var basePoint = basePointGameObject.GetComponent<NavGraphPoint>();
                    // The base point's AffectedEdges are passed to the search; Item1 is null when
                    // it returns no waypoint.
                    var freeWaypoint = workComponent.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges);
                    if (freeWaypoint.Item1 != null)
                    {
                        mark.GetComponent<Image>().color = Color.white;
                        break;
                    }
                    
                    var levelObject = taskManagerEvent.Target.Initiator.GetComponent<LevelObject>();
                    // An unavailable first task leaves the image color as it was until
                    // CheckBlockedTasks finds a free waypoint.
                    if (!levelObject.CurrentState.Tasks[0].IsTaskAvailable(levelObject))
                    {
                        break;
                    }
                    
                    mark.GetComponent<Image>().color = Color.white;
                    
                    break;
                case TaskManagerEventType.TaskFinished:
                case TaskManagerEventType.TaskMovedToFirstPosition:
                case TaskManagerEventType.TaskDuplicated:
                    // These events can arrive for tasks that have no mark, so they are ignored
                    // here.
                    if (!_existingMarks.ContainsKey(taskManagerEvent.Target))
                    {
                        break;
                    }
                    SceneSingleton<PrefabsCache>.Instance?.FreeCachedInstance(_existingMarks[taskManagerEvent.Target].GetComponent<CachablePrefab>());
                    _existingMarks.Remove(taskManagerEvent.Target);
                    break;
                default:
                    // Any subtype not listed above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Only turns marks white; a mark that is already white stays white even if no free
        /// waypoint is found later.
        /// </summary>
        private void CheckBlockedTasks()
        {
            foreach (var kvp in _existingMarks)
            {
                var wc = kvp.Key.Initiator.GetComponent<WorkComponent>();
                if (wc == null)
                {
                    return;
                }
                
                var lo = kvp.Key.Initiator.GetComponent<LevelObject>();
                var workpoint = wc.GetWorkpoint();
                var basePoint = basePointGameObject.GetComponent<NavGraphPoint>();
                var freeWaypoint = wc.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges);
                if (freeWaypoint.Item1 != null)
                {
                    kvp.Value.GetComponent<Image>().color = Color.white;
                }

            }
        }
        
    }
}
