/*
 * Turns clicks on level objects into tasks. Each click while the level runs closes the previous
 * menu and raises tutorial events for tagged objects. The click is then rejected, or it queues the
 * object's single task directly, or it opens a menu of pooled buttons, one per allowed task,
 * clamped inside the canvas. Before queueing, the code picks the base whose worker resource
 * matches the task costs and checks that a free waypoint is reachable from that base's nav point.
 * Tasks queued without a path go into blockedTasks with a counter. Task completion or
 * cancellation, or a deferred path recheck, releases them.
 */
using Level.Tutorial;
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Level.ContextMenu
{
    public class ContextMenu : SceneSingleton<Level.ContextMenu.ContextMenu>
    {
        /// <summary>
        /// Holds four values measured inward from the canvas edges in Align: offsets[0] left,
        /// offsets[1] right, offsets[2] top, offsets[3] bottom.
        /// </summary>
        [Header("Порядок расположения меню по краям экрана в последовательности:")]
        [Header("слева, справа, сверху, снизу")]
        [SerializeField]
        private float[] offsets;
        


        [SerializeField]
        public List<ContextMenuButton> contextMenuButtons;

        /// <summary>
        /// Tag of the object whose NavGraphPoint is the current base. A click overwrites it with
        /// the base that matches the task's resources.
        /// </summary>
        [SerializeField]
        private string _baseTag;

        /// <summary>
        /// Each entry pairs a worker resource with a base tag; this is used to choose the base for
        /// a clicked task.
        /// </summary>
        [SerializeField]
        private List<UnitBase> unitsBases;
        
        private NavGraphPoint _basePoint;
        public NavGraphPoint BasePoint
        {
            get { return _basePoint; }
        }

        [SerializeField]
        public AudioData TaskUnavailableSound;

        [SerializeField]
        private AudioData _levelObjectClick;

        [SerializeField]
        private GameObject _contextMenuItemPrefab;

        [SerializeField]
        private Transform _buttonsContainer;

        /// <summary>
        /// This prefab component is handed to PrefabsCache to get pooled menu items.
        /// </summary>
        private CachablePrefab _contextMenuItemCachable;
        /// <summary>
        /// Holds the pooled items currently shown; Clear returns them to the cache.
        /// </summary>
        private List<CachablePrefab> _contextMenuItems;
        
        [SerializeField]
        private GameObject exitButton;

        [SerializeField]
        private Task _mouseTask;

        /// <summary>
        /// Colliders of objects tagged "Light". A click over any of them is refused with the
        /// ObjectInDark tooltip.
        /// </summary>
        private Collider2D[] _darkColliders;

        /// <summary>
        /// Objects tagged "Mouse"; a click over one only accepts _mouseTask.
        /// </summary>
        private GameObject[] _mouses;

        protected override void Init()
        {
            // The tag lookups run once here. Objects tagged later are not picked up, except the
            // base through BaseChanged.
            _contextMenuItems = new List<CachablePrefab>();

            _contextMenuItemCachable = _contextMenuItemPrefab.GetComponent<CachablePrefab>();
            // Fails if no object carries _baseTag.
            _basePoint = GameObject.FindGameObjectWithTag(_baseTag).GetComponent<NavGraphPoint>();

            _darkColliders = GameObject.FindGameObjectsWithTag("Light")
            .Select(go => go.GetComponent<Collider2D>()).ToArray();

            _mouses = GameObject.FindGameObjectsWithTag("Mouse");
            
            // Both listeners are removed in OnDestroy.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        }

        /// <summary>
        /// Reads the base point again after the base object with the current tag changes.
        /// </summary>
        public void BaseChanged()
        {
            _basePoint = GameObject.FindGameObjectWithTag(_baseTag).GetComponent<NavGraphPoint>();
        }
        
        /// <summary>
        /// Tasks queued while no free waypoint was reachable, mapped to their object so the path
        /// can be rechecked later.
        /// </summary>
        private Dictionary<Task, LevelObject> blockedTasks = new Dictionary<Task, LevelObject>();

        private void OnTaskEvent(TaskInQueueEvent obj)
        {
            if (obj.EventSubtype == TaskManagerEventType.TASK_COMPLETED ||
                obj.EventSubtype == TaskManagerEventType.TASK_CANCELLED)
            {
                // A finished or cancelled blocked task is released directly. Any other finished
                // task may have changed the paths, so the blocked tasks are rechecked.
                if (blockedTasks.ContainsKey(obj.Target.Task))
                {
                    blockedTasks.Remove(obj.Target.Task);
                    ignorePathBlokerCount--;
                }
                else
                {
                    StartCoroutine(WaitForObstacleRemoved());
                }
            }
        }

        private IEnumerator WaitForObstacleRemoved()
        {
            // The recheck waits until the end of the frame, after this frame's updates have run.
            yield return new WaitForEndOfFrame();
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            var list = new List<Task>();
            foreach (var pair in blockedTasks)
            {
                var component = pair.Value.GetComponent<WorkComponent>();
                
                // A blocked task is released once its object has a free waypoint reachable from
                // the current base.
                if (component.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges).WayPoint != null)
                {
                    list.Add(pair.Key);
                }
            }
            foreach (var task in list)
            {
                blockedTasks.Remove(task);
                ignorePathBlokerCount--;
            }
        }

        protected override void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);

            base.OnDestroy();
        }

        /// <summary>
        /// Raised with the clicked object's task count whenever a click with tasks gets past the
        /// early rejections.
        /// </summary>
        public static Action<int> OnMenuShow;

        private RectTransform rect;

        private void OnEnable()
        {
            // Align works on this RectTransform.
            rect = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Counts tasks queued without a path; it is compared with maxIgnorePathTask to decide
        /// whether another path-less task is allowed.
        /// </summary>
        private int ignorePathBlokerCount;
        private int maxIgnorePathTask;

        /// <summary>
        /// Set on each click only when Mouse objects exist; otherwise it keeps its previous value.
        /// </summary>
        private bool clickOnMouse;

        private void OnLevelMouseEventHandler(LevelMouseEvent levelMouseEvent)
        {
            // Clicks are ignored while the level isn't started, for example while DialogsUI shows
            // a dialog.
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
            {
                return;
            }

            if (levelMouseEvent.EventSubtype != LevelMouseEventType.CLICK)
            {
                return;
            }
            
            // Every click closes any open menu, including clicks on empty space, and re-enables
            // the mouse.
            Clear();

            var levelObject = levelMouseEvent.Target as LevelObject;

            if (levelObject == null)
            {
                return;
            }

            // Objects carrying these tags, some only in a given state, raise the tutorial's assign
            // or available events. Normal click handling still continues afterwards.
            if (levelObject.TagCollection.Contains(
                new List<string>() { "TutorialLevel3HouseInThicket" }) && levelObject.CurrentState.Name == "Idle 2")
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new TutorialBuildHouseInThicket2AssignEvent(
                        TutorialBuildHouseInThicket2AssignEventType.ASSIGNED, levelObject.gameObject));
            }

            if (levelObject.TagCollection.Contains(
                new List<string>() { "TutorialLevel5Tentacles" }))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new TutorialKillTentacleAssignEvent(
                        TutorialKillTentacleAssignEventType.ASSIGNED, levelObject.gameObject));
            }

            if (levelObject.TagCollection.Contains(
                new List<string>() { "TutorialLevel8Beast" }))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new TutorialKillBeastAssignEvent(
                        TutorialKillBeastAssignEventType.ASSIGNED, levelObject.gameObject));
            }

            if (levelObject.TagCollection.Contains(
                new List<string>() { "TutorialLevel15Sawmill" }))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new TutorialIncreaseProducerSpeedAssignEvent(
                        TutorialIncreaseProducerSpeedAssignEventType.AVAILABLE, levelObject.gameObject));
            }
            
            if (levelObject.TagCollection.Contains(
                    new List<string> { "TutorialLevel3AncientAsh" })
                && levelObject.CurrentState.Name == "State2")
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new TutorialRestoreAncientAsh2AssignEvent(
                        TutorialRestoreAncientAsh2AssignEventType.ASSIGNED, levelObject.gameObject));
            }

            if (_darkColliders.Length > 0)
            {
                // A zero-length cast with a zero direction returns the colliders that overlap the
                // clicked world point.
                var hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),
                    Vector2.zero, 0f);

                // If the click point is inside any Light-tagged collider, the tooltip is shown and
                // nothing is queued.
                if (hits.Select(h => h.collider).Intersect(_darkColliders).Any())
                {
                    SceneSingleton<Tooltip>.Instance.Show(levelObject,
                        SceneSingleton<LocalizationManager>.Instance.GetString("ObjectInDark"),
                        null, 1f);

                    return;
                }
            }

            if (_mouses.Length > 0)
            {
                var hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),
                    Vector2.zero, 0f);

                // clickOnMouse is true when the clicked point overlaps any Mouse-tagged object.
                var colliders = hits.Select(h => h.collider.gameObject).Intersect(_mouses).ToArray();
                clickOnMouse = colliders.Any();
            }


            // Fetched before the branch because the no-task case below also uses it.
            WorkComponent component = levelObject.GetComponent<WorkComponent>();
            if (levelObject.CurrentState?.Tasks != null && levelObject.CurrentState.Tasks.Count > 0)
            {
                // The base is chosen from the first task's costs. When several costs match a base
                // the last match wins; with no match the previous _baseTag stays.
                foreach (var taskCost in  levelObject.CurrentState.Tasks[0].TaskCostsNew)
                {
                    foreach (var unitsBasis in unitsBases)
                    {
                        if (unitsBasis.workerResource == taskCost.Resource)
                        {
                            _baseTag = unitsBasis.baseTag;
                        }
                    }
                }
                
                _basePoint = GameObject.FindGameObjectWithTag(_baseTag).GetComponent<NavGraphPoint>();

                // During a tutorial with a restriction list, a click on an object with no task in
                // that list is silently ignored.
                if (SceneSingleton<TutorialUI>.Instance.IsOn)
                {
                    var restrictedTasks = SceneSingleton<TutorialUI>.Instance.RestrictedTasks;
                    if (restrictedTasks != null && restrictedTasks.Length > 0)
                    {
                        if (!SceneSingleton<TutorialUI>.Instance.RestrictedTasks.Intersect(levelObject.CurrentState.Tasks).Any())
                        {
                            return;
                        }
                    }
                }
                
                // The click is rejected when the object has no WorkComponent. It is also rejected
                // when no free waypoint is reachable from the base and the path-less count has
                // reached maxIgnorePathTask. The player then gets a sound, a "no_path" tooltip and
                // the blocked-path drawing.
                if (component == null || 
                    (component.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges).WayPoint == null && ignorePathBlokerCount >= maxIgnorePathTask))
                {
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, TaskUnavailableSound);

                    SceneSingleton<Tooltip>.Instance.Show(levelObject,
                        SceneSingleton<LocalizationManager>.Instance.GetString("no_path"),
                        null, 1f
                    );
                    
                    SceneSingleton<BlockedPathDrawer>.Instance.Show(component, _basePoint);

                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new NoPathEvent(NoPathEventType.NO_PATH, levelObject.gameObject));
                    return;
                }
                else if (levelObject.CurrentState.Tasks.Count == 1)
                {
                    // Objects with exactly one task skip the menu. Over a Mouse-tagged object,
                    // only _mouseTask is accepted.
                    if (clickOnMouse && levelObject.CurrentState.Tasks[0] != _mouseTask)
                    {
                        return;
                    }
                    
                    // Level-restricted tasks show the blocked tooltip instead of being queued.
                    if (SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(levelObject.CurrentState.Tasks[0]))
                    {
                        SceneSingleton<Tooltip>.Instance.Show(levelObject,
                            SceneSingleton<LocalizationManager>.Instance.GetString("UI_blocked"), null, 1f);
                    } else if (levelObject.CurrentState.Tasks[0].IsTaskAvailable(levelObject))
                    {
                        // The task is queued even without a path. It is counted and remembered so
                        // that OnTaskEvent or the recheck can release it later.
                        if (component.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges).WayPoint == null)
                        {
                            ignorePathBlokerCount++;
                            if (!blockedTasks.ContainsKey(levelObject.CurrentState.Tasks[0]))
                            {
                                blockedTasks.Add(levelObject.CurrentState.Tasks[0], levelObject);
                            }
                        }
                        
                        SceneSingleton<TaskManager>.Instance.AddTask(levelObject, levelObject.CurrentState.Tasks[0], null);
                    }
                    else
                    {
                        // The task is unavailable. For each cost the player can't cover,
                        // resource-shortage events are raised; for example, 3 wood needed with 2
                        // in stock counts. The task tooltip is shown after that.
                        SceneSingleton<AudioManager>.Instance.PlaySound(null, TaskUnavailableSound);

                        foreach (var taskCost in levelObject.CurrentState.Tasks[0].GetCurrentCosts(levelObject))
                        {
                            if (SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(taskCost.Resource) <
                                taskCost.ResourceCount)
                            {
                                SceneSingleton<EventManager>.Instance.DispatchEvent(
                                    new NoResourceEvent(NoResourceEventType.NO_RESOURCE, taskCost.Resource));

                                SceneSingleton<EventManager>.Instance.DispatchEvent(
                                    new ContextMenuEvent(ContextMenuEventType.NO_RESOURCE,
                                        levelObject.gameObject));
                            }
                        }

                        SceneSingleton<Tooltip>.Instance.Show(levelObject, levelObject.CurrentState.Tasks[0], true,
                            component.transform, false);
                    }
                }
                else
                {
                    // Objects with two or more tasks open the menu.
                    Show(levelObject);
                }

                OnMenuShow?.Invoke(levelObject.CurrentState.Tasks.Count);

                // The exit button appears only for the multi-task menu; Clear hides it on the next
                // click.
                if (levelObject.CurrentState.Tasks.Count > 1)
                {
                    this.exitButton.SetActive(true);
                }

            }
            else if (component != null)
            {
                // For an object without tasks, its worker's current task is cancelled, but only
                // before any work progress has been made.
                if (component.CurrentTask != null && component.WorkProgress < Single.Epsilon)
                {
                    SceneSingleton<TaskManager>.Instance.CancelTask(component.CurrentTask);
                }
            }
        }

        private void Show(LevelObject levelObject)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(
                new ContextMenuEvent(ContextMenuEventType.Show, gameObject));

            // The menu is placed at the screen point one world unit above the object, then Align
            // clamps it.
            transform.position = Camera.main.WorldToScreenPoint(levelObject.transform.position + Vector3.up);

            foreach (var task in levelObject.CurrentState.Tasks)
            {
                // Null and level-restricted tasks get no button, so the menu can show fewer
                // buttons than the object has tasks.
                if (task == null || SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(task))
                {
                    continue;
                }
                
                var instance =
                    SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_contextMenuItemCachable);
                instance.GetComponent<ContextMenuItem>().Show(levelObject, task);
                // Passing false keeps the pooled item's local layout instead of its world
                // position.
                instance.transform.SetParent(_buttonsContainer, false);

                _contextMenuItems.Add(instance.GetComponent<CachablePrefab>());
            }

            Align();
        }

        /// <summary>
        /// Called with no items open, it only frees the mouse and hides the exit button.
        /// </summary>
        public void Clear()
        {
            foreach (var instance in _contextMenuItems)
            {
                SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(instance);
            }

            _contextMenuItems.Clear();

            SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = false;
            exitButton.SetActive(false);
        }
        
        /// <summary>
        /// Returns the three sprites of the first button whose tasks include this task, in hover,
        /// normal, pressed order, or null when no button lists it.
        /// </summary>
        public List<Sprite> GetSpriteForTask(Task task)
        {
            foreach (var button in contextMenuButtons)
            {
                if(button.tasks.Contains(task))
                {
                    var sprites = new List<Sprite>();
                    sprites.Add(button.hover);
                    sprites.Add(button.normal);
                    sprites.Add(button.pressed);
                    return sprites;
                }
            }

            return null;
        }

        private void Align()
        {
            // Limits are in canvas size units. The menu's anchored position is treated as its
            // centre, so half its size is added or subtracted.
            RectTransform canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            float limitMinLeft = offsets[0];
            float limitMinRight = canvasRectTransform.sizeDelta.x - offsets[1];
            float limitUp = offsets[3];
            float limitDown = canvasRectTransform.sizeDelta.y - offsets[2];

            // Align right
            if (rect.anchoredPosition.x + rect.sizeDelta.x / 2 > limitMinRight)
            {
                // For example, canvas width 1920 and offsets[1] of 50 give a limit of 1870. A
                // 400-wide menu at x 1800 reaches 2000, so it moves to 1670.
                rect.anchoredPosition = new Vector2(limitMinRight - rect.sizeDelta.x / 2, rect.anchoredPosition.y);
            }

            // Align left
            if (rect.anchoredPosition.x - rect.sizeDelta.x / 2 < limitMinLeft)
            {
                // Left is checked after right, so a menu wider than the space ends up against the
                // left limit.
                rect.anchoredPosition = new Vector2(limitMinLeft + rect.sizeDelta.x / 2, rect.anchoredPosition.y);
            }

            // Align up
            if (rect.anchoredPosition.y + rect.sizeDelta.y / 2 > limitDown)
            {
                // Anchored y grows upward, so the upper limit uses offsets[2] and the lower one
                // offsets[3], whatever the variable names say.
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, limitDown - rect.sizeDelta.y / 2);
            }

            // Align Down
            if (rect.anchoredPosition.y - rect.sizeDelta.y / 2 < limitUp)
            {
                // The bottom check runs last, so a menu taller than the space rests on the lower
                // limit.
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, limitUp + rect.sizeDelta.y / 2);
            }
        }
    }
}
