/*
 * Spawns a progress-bar prefab under this object for level objects that start producing, or that
 * start work. Each bar is placed at the object's position, or at its configured UI element offset,
 * projected to screen by the main camera. Event listeners are added one frame after Awake. The two
 * lists track which objects already have a bar, so duplicates are not spawned. RemoveBar clears an
 * object from both lists so that it can get a bar again.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ProgressDrawer : MonoBehaviour {

    [SerializeField]
    private GameObject progressPrefab;

    [SerializeField]
    private List<string> waitingUnits;

    private List<WorkProgress> bars;
    private List<LevelObject> objects;
    private List<LevelObject> producerObjects;

    private void Awake() {
        // Subscription runs as a coroutine so that it can wait one frame before adding listeners.
        StartCoroutine(Subscribe());
    }

    private IEnumerator Subscribe() {
        var config = (Level.LostArtifactsLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
        // Nothing is received before this frame passes. The lists are created in the same
        // continuation as the listeners, before any handler can run.
        yield return null;
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkComponentEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
        objects = new List<LevelObject>();
        producerObjects = new List<LevelObject>();
    }

    /// <summary>
    /// Only producer Start events spawn a bar, and never for an object that is already listed.
    /// </summary>
    private void OnProducerComponentEvent(ObjectProducerEvent obj) {
        if (obj.EventSubtype != ObjectProducerEventType.Start) {
            return;
        }
        if (objects.Contains(obj.Target.LevelObject)) {
            return;
        }
        objects.Add(obj.Target.LevelObject);
        // Also recording the object here lets its next qualifying work start through once, which
        // spawns a second bar for it.
        producerObjects.Add(obj.Target.LevelObject);
        var progressBar = Instantiate(progressPrefab, transform);
        // The bar is shown at once, but it is positioned only at the end of this frame, by
        // WaitForUIUpdate.
        StartCoroutine(WaitForUIUpdate(obj, progressBar.transform));
        progressBar.GetComponent<WorkProgress>().progressDrawer = this;
        progressBar.GetComponent<WorkProgress>().Show(obj.Target);
    }

    /// <summary>
    /// After the end of the frame, the bar is placed over the object. The null check skips a bar
    /// that was destroyed in the meantime.
    /// </summary>
    private IEnumerator WaitForUIUpdate(ObjectProducerEvent obj, Transform progressBar) {
        yield return new WaitForEndOfFrame();
        var componentsPositions = obj.Target.LevelObject.GetComponent<UIElementsPositionsComponent>();
        var transform = obj.Target.LevelObject.transform;
        UIElementPosition uiElementPosition = null;
        if (componentsPositions != null)
        {
            uiElementPosition = componentsPositions.GetUIElementPositionFor(progressPrefab);
        }

        if (progressBar != null)
        {
            if (uiElementPosition != null)
            {
                // The offset is rotated by the object's rotation and added to its position. For
                // example, offset (0,2,0) on an unrotated object at (5,0,0) projects world point
                // (5,2,0).
                progressBar.position = Camera.main.WorldToScreenPoint(transform.rotation * uiElementPosition.ElementPosition + transform.position);
                progressBar.localScale = Vector3.one;
            }
            else
            {
                progressBar.position = Camera.main.WorldToScreenPoint(transform.position);
                progressBar.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// The ?. skips removal when no EventManager instance exists.
    /// </summary>
    private void OnDestroy() {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
    }

    private void OnWorkComponentEvent(WorkComponentEvent workComponentEvent) {
        if (workComponentEvent.EventSubtype != WorkComponentEventType.ComponentStarting) {
            return;
        }
        // Work with a WorkTime under 0.5 gets no bar, and neither do the named task, the units
        // listed in waitingUnits (matched by GameObject name) or non-starting subtypes.
        if (workComponentEvent.Target.WorkTime < 0.5f) {
            return;
        }
        
        if (workComponentEvent.Target.CurrentTask?.Task.name == "IncreaseProducerSpeedTask")
        {
            return;
        }
        
        if (waitingUnits.Contains(workComponentEvent.Target.LevelObject.name)) {
            return;
        }
        // A producer object passes here only once. After that it stays in objects, so later work
        // starts are skipped until RemoveBar runs.
        if (producerObjects.Contains(workComponentEvent.Target.LevelObject)) {
            producerObjects.Remove(workComponentEvent.Target.LevelObject);
        }
        else {
            if (objects.Contains(workComponentEvent.Target.LevelObject)) {
                return;
            }
            objects.Add(workComponentEvent.Target.LevelObject);
        }
        // Unlike the producer path, this bar is positioned immediately, in the same frame.
        var progressBar = Instantiate(progressPrefab, transform);
        UIElementPosition uiElementPosition = null;
        var componentsPositions = workComponentEvent.Target.LevelObject.GetComponent<UIElementsPositionsComponent>();
        var targetTransform = workComponentEvent.Target.LevelObject.transform;
        if (componentsPositions != null) {
            uiElementPosition = componentsPositions.GetUIElementPositionFor(progressPrefab);
        }
        if (uiElementPosition != null) {
            progressBar.transform.position = Camera.main.WorldToScreenPoint(targetTransform.rotation * uiElementPosition.ElementPosition + targetTransform.position);
            progressBar.transform.localScale = Vector3.one;
        }
        else {
            progressBar.transform.position = Camera.main.WorldToScreenPoint(targetTransform.position);
            progressBar.transform.localScale = Vector3.one;
        }
        progressBar.GetComponent<WorkProgress>().progressDrawer = this;
        progressBar.GetComponent<WorkProgress>().Show(workComponentEvent.Target);
    }

    public void RemoveBar(LevelObject obj) {
        objects.Remove(obj);
        producerObjects.Remove(obj);
    }

}
