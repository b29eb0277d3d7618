/*
 * Shows an indicator sprite over a level object saying whether the first task of its current state
 * can be done: hidden, spriteAvailable, or spriteNoResources. Setup runs once the level has
 * started, either straight from Start or on the STARTED LevelEvent, and in hard game mode it hides
 * the sprite and stops. After setup, resource changes, task queue changes (one frame later), state
 * changes of its own object and matching torch activations each re-run UpdateState. Entering
 * finalStateName hides the sprite and disables the component; for tutorial-tagged objects an
 * available task also dispatches tutorial events.
 */
using System.Collections;
using System.Collections.Generic;
using Level.Tutorial;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class CheckTaskAvailable : MonoBehaviour
{
    /// <summary>
    /// When cleared in the Inspector, the indicator stays hidden until a Torch raises
    /// EnabledHandler with this object's torchID; nothing here sets it back to false.
    /// </summary>
    [SerializeField]
    private bool isLighted = true;

    [SerializeField]
    private Sprite spriteAvailable;

    [SerializeField]
    private Sprite spriteNoResources;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Reaching this state name permanently hides the indicator and disables this component, as
    /// handled in OnLevelObjectEvent.
    /// </summary>
    [SerializeField]
    private string finalStateName;

    [SerializeField]
    private int torchID;

    /// <summary>
    /// When set, the task also needs a stock of workerResource and a waypoint found from that
    /// worker type's base, not only from the main base.
    /// </summary>
    [SerializeField]
    private bool specialWorkerResourceNeeded;

    [SerializeField]
    private Resource workerResource;

    private LevelObject levelObject;

    /// <summary>
    /// First task of the current state, cached by UpdateState.
    /// </summary>
    private Task task;

    private int gameMode;

    /// <summary>
    /// Keeps OnLevelEvent from running Init again once setup has been done.
    /// </summary>
    private bool isInited;

    private void Start()
    {
        // Kept hidden until Init has run, so nothing shows before the level starts.
        spriteRenderer.enabled = false;
        levelObject = GetComponent<LevelObject>();
        // If the level already started, set up at once; otherwise setup waits for the STARTED
        // LevelEvent, whose listener OnDestroy removes later.
        if (SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
        {
            Init();
            return;
        }
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
    }

    private void OnTaskEvent(TaskInQueueEvent obj)
    {
        // Cancels any update still waiting, so several queue events in one frame lead to a single
        // UpdateState on the next frame.
        StopAllCoroutines();
        try
        {
            StartCoroutine(UpdateStateNextFrame());
        }
        catch
        {
            Debug.LogError("Can not start coroutine UpdateSateNextFrame " + gameObject.name);
        }
    }

    private IEnumerator UpdateStateNextFrame()
    {
        // Defers the check by one frame, so it reads the state after the current frame's handling
        // of the queue event.
        yield return null;
        UpdateState();
    }

    private void Init()
    {
        gameMode = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GameMode;
        // In hard mode the component disables itself and subscribes to none of the update events,
        // so the indicator stays hidden for the rest of the level.
        if (gameMode == GameMode.HARD)
        {
            spriteRenderer.enabled = false;
            enabled = false;
            return;
        }
        UpdateState();
        spriteRenderer.enabled = true;
        // From here on every resource value change, queue change, level object event and torch
        // activation re-triggers evaluation; OnDestroy undoes each subscription.
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        Torch.EnabledHandler += TorchOn;
        isInited = true;
    }

    private void OnLevelEvent(LevelEvent levelEvent)
    {
        if (levelEvent.EventSubtype == LevelEventType.STARTED && !isInited)
        {
            Init();
        }
    }

    private void UpdateState()
    {
        // Hidden when the component is disabled, the object has no state, the torch is unlit, or
        // the current state has no tasks.
        if (!enabled || levelObject == null || levelObject.CurrentState == null || !isLighted || levelObject.CurrentState.Tasks.Count <= 0)
        {
            spriteRenderer.enabled = false;
            return;
        }
        // The tagged Main Base supplies the edges used to look for a waypoint; if it is absent the
        // sprite is left as it was.
        GameObject mainBase = GameObject.FindGameObjectWithTag("Main Base");
        WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();
        if (mainBase == null)
        {
            return;
        }
        NavGraphPoint basePoint = mainBase.GetComponent<NavGraphPoint>();
        try
        {
            // A null nearestWaypoint means no waypoint was found for the base's edges; with
            // checkForOccupants false an occupied waypoint still counts.
            if (workComponent.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges, checkForOccupants: false).nearestWaypoint == null)
            {
                spriteRenderer.enabled = false;
                return;
            }
            // Only the first task is checked; the Count check above ensures there is one.
            task = levelObject.CurrentState.Tasks[0];
            // Tasks listed as restricted in the level config never show an indicator.
            if (SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(task))
            {
                spriteRenderer.enabled = false;
                return;
            }
            if (specialWorkerResourceNeeded)
            {
                // The worker type picks which tagged base to search from; see WorkerBasePointTag.
                NavGraphPoint workerBasePoint = GameObject.FindGameObjectWithTag(WorkerBasePointTag(workerResource)).GetComponent<NavGraphPoint>();
                // With zero of the worker resource in stock, or no waypoint from the worker base,
                // the no-resources sprite shows whatever the task's own check would say.
                if (ResourceMarket.GetResource(workerResource) == 0 || workComponent.GetNearestFreeWaypointWithDistance(workerBasePoint.AffectedEdges, checkForOccupants: false).nearestWaypoint == null)
                {
                    spriteRenderer.sprite = spriteNoResources;
                    spriteRenderer.enabled = true;
                    return;
                }
                // Only objects with specialWorkerResourceNeeded reach these tutorial dispatches;
                // the plain branch below sends none. Each re-evaluation that finds the task
                // available dispatches again, so tutorial listeners can receive the same event
                // many times.
                if (task.IsTaskAvailable(levelObject))
                {
                    spriteRenderer.sprite = spriteAvailable;
                    // Two of the tags also require a specific current state name before their
                    // event fires.
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel3HouseInThicket" }) && levelObject.CurrentState.Name == "Idle 2")
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialBuildHouseInThicket2AvailableEvent(TutorialBuildHouseInThicket2AvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel4Button1" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialPushButton1AvailableEvent(TutorialPushButton1AvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel4Button2" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialPushButton2AvailableEvent(TutorialPushButton2AvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel5DruidHut" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialBuildDruidHutAvailableEvent(TutorialBuildDruidHutAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel2TomatoesFarm" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialRestoreTomatoesFarmAvailableEvent(TutorialRestoreTomatoesFarmAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel5Tentacles" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialKillTentacleAvailableEvent(TutorialKillTentacleAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel6Lever" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialPushLeverAvailableEvent(TutorialPushLeverAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel8HunterBase" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialBuildHunterHouseAvailableEvent(TutorialBuildHunterHouseAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel8Beast" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialKillBeastAvailableEvent(TutorialKillBeastAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel15Sawmill" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialUpgradeSawmillAvailableEvent(TutorialUpgradeSawmillAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new List<string> { "TutorialLevel15AltarSpirits" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialBuildAltarSpiritsAvailableEvent(TutorialBuildAltarSpiritsAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new string[] { "TutorialLevel24Portal" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialRepairPortalAvailableEvent(TutorialRepairPortalAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new string[] { "TutorialLevel24DiamondBlock" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialRemoveDiamondBlockAvailableEvent(TutorialRemoveDiamondBlockAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new string[] { "TutorialLevel1SpearTrap" }))
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialRemoveSpearTrapAvailableEvent(TutorialRemoveSpearTrapAvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                    if (levelObject.TagCollection.Contains(new string[] { "TutorialLevel3AncientAsh" }) && levelObject.CurrentState.Name == "State2")
                    {
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialRestoreAncientAsh2AvailableEvent(TutorialRestoreAncientAsh2AvailableEventType.AVAILABLE, levelObject.gameObject));
                    }
                }
                else
                {
                    spriteRenderer.sprite = spriteNoResources;
                }
            }
            else
            {
                // Without a special worker, availability alone picks the sprite: IsTaskAvailable
                // false gives spriteNoResources.
                spriteRenderer.sprite = (task.IsTaskAvailable(levelObject) ? spriteAvailable : spriteNoResources);
            }
            // Shown for both branches once a sprite has been chosen.
            spriteRenderer.enabled = true;
        }
        catch
        {
            // Any exception in the checks, such as a missing WorkComponent or worker base, is
            // logged, and the sprite keeps whatever state it had reached.
            Debug.LogError("Error in CheckTaskAvailable " + gameObject.name, gameObject);
        }
    }

    /// <summary>
    /// Maps the worker resource's asset name to the tag of that worker type's base, e.g.
    /// HunterResource gives Hunter Base; any other name falls back to Main Base.
    /// </summary>
    private string WorkerBasePointTag(Resource workerRes)
    {
        string resourceName = workerRes.name;
        if (resourceName != null)
        {
            switch (resourceName)
            {
                case "DruidResource":
                    return "Druid Base";
                case "HunterResource":
                    return "Hunter Base";
                case "SpiritResource":
                    return "Spirit Base";
            }
        }
        return "Main Base";
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        // Every LevelObjectEvent arrives here; only those for this component's own object pass.
        if (obj.Target.GetInstanceID() != levelObject.GetInstanceID())
        {
            return;
        }
        switch (obj.EventSubtype)
        {
            case LevelObjectEventType.STATE_CHANGED:
                // Once the final state is reached the sprite hides, and because the component is
                // now disabled, any later UpdateState call hides it again at once.
                if (levelObject.CurrentStateName == finalStateName)
                {
                    spriteRenderer.enabled = false;
                    enabled = false;
                }
                else
                {
                    UpdateState();
                }
                break;
        }
    }

    /// <summary>
    /// Subscribed to Torch.EnabledHandler, so every torch calls it; only a matching torchID lights
    /// this indicator, and it is never unlit here.
    /// </summary>
    public void TorchOn(int id)
    {
        if (id == torchID)
        {
            isLighted = true;
            UpdateState();
        }
    }

    /// <summary>
    /// Swaps the worker type the task needs and re-evaluates at once, so the indicator reflects the
    /// new worker's base and stock.
    /// </summary>
    public void ChangeWorkerResource(Resource res)
    {
        workerResource = res;
        UpdateState();
    }

    private void OnResourceValueEvent(ResourceValueEvent obj)
    {
        UpdateState();
    }

    private void OnDestroy()
    {
        // Removes every listener, including LevelEvent, which is only added when the level had not
        // started; ?. skips removal when no EventManager instance exists.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
        Torch.EnabledHandler -= TorchOn;
    }
}
