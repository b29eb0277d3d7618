/*
 * While this object is enabled, it shows the sprite of a resource on its SpriteRenderer when the
 * object it is working for completes a task that has worker resources. It hides the sprite when a
 * runner backpack event targets this object.
 */
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ResourceIcon : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private WorkerComponent worker;

    private LevelObject levelObject;

    private void OnEnable() {
        worker = GetComponent<WorkerComponent>();
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnAddResource);
        SceneSingleton<EventManager>.Instance.AddEventListener<RunnerBackpackEvent>(OnAddResource);
    }

    private void OnAddResource(WorkComponentEvent obj) {
        // Reacts only to TaskComplete from the initiator of this worker's current task, and only
        // when that target has resources for workers.
        if (worker.CurrentTask == null || worker.CurrentTask.Initiator != obj.Target.LevelObject || obj.EventSubtype != WorkComponentEventType.TaskComplete ||
            !obj.Target.HasResorcesForWorker()) {
            return;
        }

        // Resources are picked for the target's current state name, and only the first resource's
        // first sprite is used.
        var resources = obj.Target.GetResourcesForWorker(obj.Target.LevelObject.CurrentStateName).ToArray();
        if (resources == null || resources.Length <= 0) {
            return;
        }

        // Any exception from a missing resource or sprite is logged, and the renderer is left as
        // it was.
        try {
            spriteRenderer.sprite = resources[0].Resource.Sprite[0];
            spriteRenderer.enabled = true;
        }
        catch {
            Debug.LogError("Resource sprite is null");
        }


    }

    private void OnDisable() {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnAddResource);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerBackpackEvent>(OnAddResource);
    }

    /// <summary>
    /// Any RunnerBackpackEvent for this object hides the icon, whatever its subtype.
    /// </summary>
    private void OnAddResource(RunnerBackpackEvent obj) {
        if (obj.Target.LevelObject == levelObject) {
            spriteRenderer.enabled = false;
        }
    }

}
