/*
 * Places an upgrade icon over a level object when its current tasks include one of the configured
 * _tasks that the level config does not restrict, and removes the icon otherwise.
 * OnLevelObjectEvent makes that choice for each EventAvailable event. ShowIndicator waits until
 * the end of the frame, takes an instance from the scene's PrefabsCache, parents it to this
 * transform and places it in screen space. HideIndicator hands the instance back to the cache.
 * Both paths share _existingIndocators, which holds at most one icon per level object.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using Belmera.Utils.Cache;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class UpgradeIndicatorDrawer : MonoBehaviour
    {
        [SerializeField] private GameObject _icon;

        private CachablePrefab _iconCachable;
        
        [SerializeField] private Task[] _tasks;

        /// <summary>
        /// Maps each level object to its icon instance: ShowIndicator adds entries and
        /// HideIndicator removes them, so an entry means that object's icon is out.
        /// </summary>
        private Dictionary<LevelObject, GameObject> _existingIndocators;

        // Start is called before the first frame update
        private void Start()
        {
            
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.EventSubtype == LevelObjectEventType.EventAvailable)
            {
                // Shows the icon only if some task is in the object's current tasks, in _tasks,
                // and not in the level's RestrictedTasks; e.g. current {A, B}, _tasks {B} and
                // restricted {B} leave no match, so the icon is hidden.
                if (levelObjectEvent.Target.CurrentState.Tasks.Intersect(_tasks).Any(t => !SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(t)))
                {
                    StartCoroutine(ShowIndicator(levelObjectEvent.Target));
                }
                else
                {
                    HideIndicator(levelObjectEvent.Target);
                }
            }
        }

        private IEnumerator ShowIndicator(LevelObject levelObject)
        {
            // An object that already has an icon is skipped, which keeps the later Add from
            // meeting a duplicate key.
            if (_existingIndocators.ContainsKey(levelObject))
            {
                yield break;
            }
            
            yield return new WaitForEndOfFrame();

            var instance = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_iconCachable);

            instance.GetComponent<UpgradeIndicator>().SetLevelObject(levelObject);
            
            instance.transform.SetParent(transform, false);

            UIElementPosition uiElementPosition = null;
            
            var uiPositionsComponent = levelObject.GetComponent<UIElementsPositionsComponent>();

            var cachedTransform = levelObject.transform;

            if (uiPositionsComponent != null)
            {
                uiElementPosition = uiPositionsComponent.GetUIElementPositionFor(_icon);
            }

            if (uiElementPosition is not null)
            {
                // The configured offset is rotated by the object's rotation, scaled by
                // localScale.x only, added to the world position and then projected to screen
                // space.
                instance.transform.position = Camera.main.WorldToScreenPoint(cachedTransform.rotation * 
                                                               uiElementPosition.ElementPosition * 
                                                               cachedTransform.localScale.x + 
                                                               cachedTransform.position);
                instance.transform.localScale = uiElementPosition.ElementScale;
            }
            else
            {
                // Without a configured offset, the icon is placed one unit up and one unit right
                // of the object's pivot.
                instance.transform.position = Camera.main.WorldToScreenPoint(cachedTransform.position + 
                                                               Vector3.up + 
                                                               Vector3.right);
                instance.transform.localScale = Vector3.one;
            }
            
            _existingIndocators.Add(levelObject, instance);
        }

        private void HideIndicator(LevelObject levelObject)
        {
            if (!_existingIndocators.ContainsKey(levelObject))
            {
                return;
            }
            
            // The cache lookup is null-conditional, so the entry is still removed from the map
            // even when the PrefabsCache singleton is gone.
            SceneSingleton<PrefabsCache>.Instance?.FreeCachedInstance(_existingIndocators[levelObject].GetComponent<CachablePrefab>());
            _existingIndocators.Remove(levelObject);
        }
    }
}
