/*
 * Drives a mouse that eats food produced at its waypoint. When the pallet reports a resource at
 * that waypoint, the mouse picks the MouseTarget nearest the waypoint. It eats after a short
 * animation if already "Ready", or once it becomes "Ready" otherwise. Eating succeeds only while
 * the target still exists within 0.5 units of the waypoint; it cancels the target's work task,
 * dispatches a MouseEvent, destroys the target and sets "Eating". In "Idle" it waits idleTime,
 * scaled by slowingFactor when the slowing item is owned, then sets "RunToNextPoint".
 */
using System.Collections;
using System.Collections.Generic;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using Object = UnityEngine.Object;

public class Mouse : MonoBehaviour
{
    [SerializeField] private float idleTime;

    /// <summary>
    /// Multiplier on idleTime while isSlow is set; values above 1 lengthen the idle pause.
    /// </summary>
    [SerializeField, Header("Коэффициент замедления мышей")] private float slowingFactor;
    

    [SerializeField] private NavGraphPoint waypoint;
    [SerializeField] private Resource slowableItemResource;
    [SerializeField]
    Queue<GameObject> waypointsQueue;

    private LevelObject levelObject;
    private MouseTarget target;
    private bool isSlow;

    void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        // This static handler is removed again in OnDisable, so a disabled mouse stops reacting to
        // produced resources.
        PalletController.ResourceProducedHandler += OnResourceProduced;
    }

    private void Start()
    {
        LostArtifactsPlayerProfile lostArtifactsPlayerProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();

        StartCoroutine(WaitLevelStarted());

        // Slow only when exactly one unit of the item is persisted; zero or any other count keeps
        // the normal pause.
        isSlow = lostArtifactsPlayerProfile.GetPersistentResourceCount(slowableItemResource.name) == 1;
    }

    IEnumerator WaitLevelStarted()
    {
        // Game-mode scaling waits until the level has started, so Idle waits begun earlier use the
        // unscaled value.
        while(!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
            yield return null;

        switch (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GameMode)
        {
            case Services.Localization.LocalData.GameMode.Slow:
                // Example: an idleTime of 4 becomes 5 in Slow mode and 3 in Fast mode.
                idleTime *= 1.25f;
                Debug.LogError("Slow Mouse");
                break;
            case Services.Localization.LocalData.GameMode.Fast:
                idleTime *= 0.75f;
                Debug.LogError("Fast Mouse");
                break;
            default:
                Debug.LogError("Normal Mouse");
                break;
        }
    }
    
    private void OnResourceProduced(NavGraphPoint obj)
    {
        if (obj == waypoint)
        {
            MouseTarget[] targets = FindObjectsOfType<MouseTarget>();
            float minDistance = float.MaxValue;
            // FindObjectsOfType must return at least one target, or reading the first element
            // throws.
            target = targets[0];
            foreach(MouseTarget mouseTarget in targets)
            {
                float distance = Vector2.Distance(mouseTarget.transform.position, waypoint.transform.position);
                // The strict comparison keeps the earliest of equally distant targets.
                if (distance < minDistance)
                {
                    target = mouseTarget;
                    minDistance = distance;
                }
            }
                
            
            if (levelObject.CurrentStateName == "Ready" )
            {
                StartCoroutine(WaitEat());
            }
            else
            {
                StartCoroutine(WaitPallet());
            }

        }
    }
    
    IEnumerator WaitPallet()
    {
        // Polled at the end of each frame; if the mouse never becomes "Ready", this coroutine
        // never ends.
        while (levelObject.CurrentStateName != "Ready")
        {
            yield return new WaitForEndOfFrame();
        }
        Eat();
    }

    IEnumerator WaitEat()
    {
        // Two end-of-frame waits pass before the animation starts, then 0.5 seconds pass before
        // eating.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GetComponent<Animator>().Play("Eat");
        yield return new WaitForSeconds(0.5f);
        Eat();
    }

    IEnumerator Idle()
    {
        // Example: idleTime 5 and slowingFactor 1.5 give a 7.5 second pause.
        if(isSlow)
            yield return new WaitForSeconds(idleTime * slowingFactor);
        else
            yield return new WaitForSeconds(idleTime);
        
        levelObject.CurrentStateName = "RunToNextPoint";
    }
    
    IEnumerator WaitWorkerGone(GameObject target, LevelObject targetLO)
    {
        while (targetLO.CurrentStateName == "Work" && target != null)
        {
            yield return new WaitForEndOfFrame();    
        }

        if (target != null && IsMyFood(target))
        {
            Destroy(target);
            levelObject.CurrentStateName = "Eating";
        }
    }

    void Eat()
    {
        // Unity's null check also treats a destroyed target as null, so food already eaten or
        // removed is skipped.
        if(target != null && IsMyFood(target.gameObject))
        {
            TaskInQueue task = target.gameObject.GetComponent<WorkComponent>().CurrentTask;
            SceneSingleton<TaskManager>.Instance.CancelTask(task);
            SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new Level.MouseEvent(Level.MouseEventType.Eated, levelObject));
            Destroy(target.gameObject);
            levelObject.CurrentStateName = "Eating";
        }
    }
    private bool IsMyFood(GameObject food)
    {
        // Food counts as this mouse's only within 0.5 units of the waypoint, so a nearest target
        // elsewhere is ignored.
        return Vector2.Distance(food.transform.position, waypoint.transform.position) < 0.5f;
    }
    
    void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == levelObject)
        {
            if (obj.EventSubtype == LevelObjectEventType.CurrentStateChanged)
            {
                if (levelObject.CurrentStateName == "RunFinished")
                {
                    // Reaching the end of a run makes the mouse "Ready" and eats at once if its
                    // target is already in place.
                    levelObject.CurrentStateName = "Ready";
                    Eat();
                }
                if (levelObject.CurrentStateName == "Idle")
                {
                    StartCoroutine(Idle());
                }
            }
        }
    }

    private void OnDisable()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        PalletController.ResourceProducedHandler -= OnResourceProduced;
    }
}
