/*
 * Shows one progress bar under the level object the player clicks or whose queued task starts, and
 * fills it from that object's work or producer progress. Start subscribes four handlers and hides
 * the bar, and OnDestroy unsubscribes them. _currentLevelObject filters work and producer events
 * so that only the tracked object moves the bar, and Hide clears it. After a producer reports
 * progress, objectProducerComponentBar blocks work updates until the next Hide, so producer
 * progress wins on an object that has both components.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.Level;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Game.LevelObject;

namespace Level
{
    public class WorkProgressDrawer : MonoBehaviour
    {
        [SerializeField] private GameObject _workProgress;
        [SerializeField] private Image _bar;

        private LevelObject _currentLevelObject;

        private bool objectProducerComponentBar;

        // Start is called before the first frame update
        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkComponentEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
            // The listeners are added before the object is deactivated, and they still receive
            // events while it is inactive; that is how a later event can reactivate the bar.
            gameObject.SetActive(false);
        }

        private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
        {
            if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskStarted)
            {
                // The coroutine runs on the Level singleton because Unity cannot start a coroutine
                // on this GameObject while it is inactive.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.StartCoroutine(DelayedTaskShow(taskInQueueEvent.Target));
            }
            else if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskEnded)
            {
                Hide();
            }
        }

        private IEnumerator DelayedTaskShow(TaskInQueue taskInQueue) 
        {
            
            yield return new WaitForEndOfFrame();
            
            // A null task target or a missing WorkComponent skips the bar, and so does a WorkTime
            // below 1, e.g. 0.5.
            var workComponent = taskInQueue?.Target?.GetComponent<WorkComponent>();
            
            if (workComponent != null && workComponent.WorkTime >= 1)
            {
                Show(taskInQueue.Target);
            }
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
        }

        private void OnProducerComponentEvent(ObjectProducerEvent objectProducerEvent)
        {
            // Events from any object other than the tracked one are dropped before they can touch
            // the bar.
            if (objectProducerEvent.Target.LevelObject != _currentLevelObject)
            {
                return;
            }

            if (objectProducerEvent.EventSubtype == ObjectProducerEventType.ProduceStateEnded)
            {
                Hide();
                return;
            }

            UpdateProducerComponent(objectProducerEvent.Target);
        }

        private void OnWorkComponentEvent(WorkComponentEvent workComponentEvent)
        {
            if (workComponentEvent.Target.LevelObject != _currentLevelObject)
            {
                return;
            }

            if (workComponentEvent.EventSubtype == WorkComponentEventType.WorkStateEnded)
            {
                Hide();
                return;
            }

            UpdateWorkComponent(workComponentEvent.Target);
        }

        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            // isActiveAndEnabled acts as the "bar shown" flag: a click on a target opens the bar
            // only while it is hidden, and a click on empty space closes it only while it is
            // shown.
            if (!isActiveAndEnabled && levelMouseEvent.EventSubtype == LevelMouseEventType.ClickTarget)
            {
                var levelObject = levelMouseEvent.Target as LevelObject;

                if (levelObject == null)
                {
                    return;
                }

                var workComponent = levelObject.GetComponent<WorkComponent>();
                var producerComponent = levelObject.GetComponent<ObjectProducerComponent>();

                // An object gets no bar when its work and producer components are both absent or
                // inactive.
                if ((workComponent == null || !workComponent.Active)
                    && (producerComponent == null || !producerComponent.Active))
                {
                    return;
                }

                Show(levelObject);

                // Both updates run and each returns early for a missing or inactive component;
                // when both components are active, the producer's fill is written last.
                UpdateWorkComponent(workComponent);
                UpdateProducerComponent(producerComponent);
            }
            else if (isActiveAndEnabled && levelMouseEvent.EventSubtype == LevelMouseEventType.ClickEmpty)
            {
                Hide();
            }
        }

        private void Show(LevelObject levelObject)
        {
            // The fill resets to zero before activation, so the previous object's progress is not
            // shown.
            _bar.fillAmount = 0f;

            gameObject.SetActive(true);

            _currentLevelObject = levelObject;

            var workComponent = levelObject.GetComponent<WorkComponent>();

            if (workComponent == null)
            {
                return;
            }

            NavGraphPoint point = workComponent.GetWorkpoint();
            
            if (point == null)
            {
                return;
            }

            // Anchors the bar at the work point plus its Center offset, 0.4 units lower, projected
            // to screen space; without a WorkComponent or a work point the bar keeps its last
            // position.
            transform.position = Camera.main.WorldToScreenPoint(point.transform.position + new Vector3(point.Center.x, point.Center.y) + Vector3.down * 0.4f);

            RectTransform rt = transform as RectTransform;
            RectTransform parent = transform.parent.transform as RectTransform;

            Vector3 currentPosition = rt.localPosition;

            // In the parent's local space, these are the lowest and highest positions that keep
            // this rect inside the parent's rect.
            Vector3 minPosition = parent.rect.min - rt.rect.min;
            Vector3 maxPosition = parent.rect.max - rt.rect.max;

            // Only y is clamped, and the top limit is lowered by 150 so the bar stays at least 150
            // units below the parent's upper bound; x keeps its projected value.
            currentPosition.y = Mathf.Clamp(rt.localPosition.y, minPosition.y, maxPosition.y - 150f);

            rt.localPosition = currentPosition;
        }

        private void UpdateWorkComponent(WorkComponent workComponent)
        {
            if (workComponent == null || !workComponent.Active || objectProducerComponentBar)
            {
                return;
            }

            // A work time below 1 hides the bar instead of filling it, which matches the check in
            // DelayedTaskShow.
            if (workComponent.WorkTime < 1)
            {
                Hide();
                return;
            }

            _bar.fillAmount = workComponent.WorkProgress;
        }

        private void UpdateProducerComponent(ObjectProducerComponent producerComponent)
        {
            if (producerComponent == null || !producerComponent.Active)
            {
                return;
            }

            objectProducerComponentBar = true;
            _bar.fillAmount = producerComponent.Progress;
        }

        private void Hide()
        {
            _currentLevelObject = null;
            objectProducerComponentBar = false;
            gameObject.SetActive(false);
        }
    }
}
