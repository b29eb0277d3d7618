/*
 * Spawns floating resource-amount labels over level objects in response to three events: runner
 * backpack contents, task starts and removals, and producer state changes. Each handler filters
 * its event, then starts a Show coroutine with the resource list, the level object and a hex color
 * string. ResourceValueDrawerItem uses that string to choose the plus or minus style. Show looks
 * up placement data once, then for each whitelisted resource takes a pooled item from
 * PrefabsCache, positions it and starts its animation. It waits _secondsBetweenResources after
 * each item, so the labels appear one after another. Subscriptions are made in Awake and removed
 * in OnDestroy.
 */
using System.Collections;
using System.Linq;
using Level.Bonuses;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class ResourceValueDrawer : MonoBehaviour
    {
        /// <summary>
        /// Passed to each item as its animation length.
        /// </summary>
        [SerializeField] private float _flightDuration;
        [SerializeField] private float _secondsBetweenResources;
        /// <summary>
        /// Only resources in this array get a label, and skipped resources add no delay.
        /// </summary>
        [SerializeField] private Resource[] _whiteList;
        [SerializeField] private GameObject _resourceValueDrawerItemPrefab;
        /// <summary>
        /// Handed to every spawned item, which doubles displayed gains while a bonus is active.
        /// </summary>
        [SerializeField] private BonusButton bonusButton;

        /// <summary>
        /// Pool key for PrefabsCache, taken from the prefab's CachablePrefab component. It is null
        /// if the prefab lacks one.
        /// </summary>
        private CachablePrefab _resourceValueDrawerItemCachable;

        void Awake()
        {
            _resourceValueDrawerItemCachable = _resourceValueDrawerItemPrefab.GetComponent<CachablePrefab>();
            SceneSingleton<EventManager>.Instance.AddEventListener<RunnerBackpackEvent>(OnBackpackEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskQueued);
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueProducerComponentEvent>(OnResourceValueProducerEvent);
        }

        private void OnResourceValueProducerEvent(ResourceValueProducerComponentEvent resourceValueProducerComponentEvent)
        {
            if(resourceValueProducerComponentEvent.EventSubtype != ResourceValueProducerComponentEventType.STATE_CHANGE)
            {
                return;
            }
            if(resourceValueProducerComponentEvent.Target.ResourceValues == null || resourceValueProducerComponentEvent.Target.ResourceValues.Count == 0)
            {
                return;
            }
            // Producer output is always drawn with the plus color.
            StartCoroutine(Show(resourceValueProducerComponentEvent.Target.ResourceValues, resourceValueProducerComponentEvent.Target.LevelObject, "228F22" ));
        }

        private void OnTaskQueued(TaskInQueueEvent taskInQueueEvent)
        {
            // Only REMOVED and STARTED are drawn. A started task shows its costs with the plus
            // color and a removed task with the minus color.
            if(taskInQueueEvent.EventSubtype != TaskManagerEventType.REMOVED && taskInQueueEvent.EventSubtype != TaskManagerEventType.STARTED)
            {
                return;
            }
            if(taskInQueueEvent.Target.ResourceCosts == null || taskInQueueEvent.Target.ResourceCosts.Count == 0)
            {
                return;
            }
            StartCoroutine(Show(taskInQueueEvent.Target.ResourceCosts, taskInQueueEvent.Target.Target, taskInQueueEvent.EventSubtype != TaskManagerEventType.STARTED ? "CC392A" : "228F22"));
        }

        /// <summary>
        /// Item2 stays null when the object has no UIElementsPositionsComponent, and
        /// GetResourceDrawerItem then uses its default offset.
        /// </summary>
        private System.Tuple<Transform, UIElementPosition> GetParameters(LevelObject target)
        {
            UIElementPosition uiElementPosition = null;
            UIElementsPositionsComponent uiElementsPositionsComponent = target.GetComponent<UIElementsPositionsComponent>();
            Transform targetTransform = target.transform;

            if(uiElementsPositionsComponent != null)
            {
                uiElementPosition = uiElementsPositionsComponent.GetUIElementPositionFor(_resourceValueDrawerItemPrefab);
            }
            return new System.Tuple<Transform, UIElementPosition>(targetTransform, uiElementPosition);
        }

        private GameObject GetResourceDrawerItem(System.Tuple<Transform, UIElementPosition> parameters)
        {
            UIElementPosition uiElementPosition = parameters.Item2;
            Transform targetTransform = parameters.Item1;
            GameObject prefab = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_resourceValueDrawerItemCachable);
            // Parented under this drawer without keeping the world position. The position is then
            // overwritten with a screen point from Camera.main.
            prefab.transform.SetParent(transform, false);
            if(uiElementPosition == null)
            {
                // The default anchor is one world unit above the object's pivot.
                prefab.transform.position = Camera.main.WorldToScreenPoint(targetTransform.position + Vector3.up);
                prefab.transform.localScale = Vector3.one;
            }
            else
            {
                // The configured offset is local to the object, so it is rotated by the object's
                // rotation before being added to its position. Example: offset (1,0,0) on an
                // object turned 90° about Y lands at position + (0,0,-1).
                prefab.transform.position = Camera.main.WorldToScreenPoint(targetTransform.rotation  * uiElementPosition.ElementPosition + targetTransform.position);
                prefab.transform.localScale = uiElementPosition.ElementScale;
            }
            // Set on every reuse, so a pooled item always checks this drawer's bonus button.
            prefab.GetComponent<ResourceValueDrawerItem>().bonusButton = bonusButton;
            return prefab;
        }

        void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerBackpackEvent>(OnBackpackEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskQueued);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueProducerComponentEvent>(OnResourceValueProducerEvent);
        }

        private void OnBackpackEvent(RunnerBackpackEvent runnerBackpackEvent)
        {
            // Backpack resources are always drawn with the plus color.
            if(runnerBackpackEvent.Resources == null || runnerBackpackEvent.Resources.Count == 0)
            {
                return;
            }
            StartCoroutine(Show(runnerBackpackEvent.Resources, runnerBackpackEvent.Target.LevelObject, "228F22"));
        }

        private IEnumerator Show(System.Collections.Generic.List<ResourceValue> resources, LevelObject target, string color)
        {
            // The component lookup happens once per batch, but GetResourceDrawerItem still reads
            // the object's current position for each item.
            System.Tuple<Transform, UIElementPosition> parameters = GetParameters(target);
            // List.ToArray copies the list, so changes to the source list while the coroutine
            // waits do not affect this batch.
            ResourceValue[] resourcesArray = resources.ToArray();
            for (int i = 0; i < resourcesArray.Length; i ++)
            {
                ResourceValue resourceValue = resourcesArray[i];
                if(_whiteList.Contains(resourceValue.Resource))
                {
                    GetResourceDrawerItem(parameters).GetComponent<ResourceValueDrawerItem>().Show(resourceValue, color, _flightDuration);
                    // The wait follows every shown item, including the last one, and runs on
                    // scaled game time.
                    yield return new WaitForSeconds(_secondsBetweenResources);
                }
            }
        }

        /// <summary>
        /// Same flow as the ResourceValue overload, for task costs. Each item's sign still depends
        /// on both the color and the sign of the amount.
        /// </summary>
        private IEnumerator Show(System.Collections.Generic.List<TaskCost> resources, LevelObject target, string color)
        {
            System.Tuple<Transform, UIElementPosition> parameters = GetParameters(target);
            TaskCost[] resourcesArray = resources.ToArray();
            for (int i = 0; i < resourcesArray.Length; i ++)
            {
                TaskCost resourceValue = resourcesArray[i];
                if(_whiteList.Contains(resourceValue.Resource))
                {
                    GetResourceDrawerItem(parameters).GetComponent<ResourceValueDrawerItem>().Show(resourceValue, color, _flightDuration);
                    yield return new WaitForSeconds(_secondsBetweenResources);
                }
            }
        }
    }
}
