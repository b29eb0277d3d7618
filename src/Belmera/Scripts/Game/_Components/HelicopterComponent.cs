/*
 * Carries a victim from where a task completes to the object tagged "LandingPoint". When a queued
 * task whose Task is collectVictimTask reports TaskProgressComplete, the task's target object is
 * stored. The next time this object's runner reports RunFinished, that object is moved to the
 * landing point, switched to "RunToBase" and released.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class HelicopterComponent : MonoBehaviour
{
    private string DesantPointTag = "LandingPoint";
    [SerializeField] private Task collectVictimTask;

    private Transform desantPoint;
    private GameObject victimPrefab;

    private void OnEnable()
    {
        // An object with this tag must exist when the component is enabled, since the lookup
        // result's transform is read directly.
        desantPoint = GameObject.FindGameObjectWithTag(DesantPointTag).transform;
        
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerComponentEvent);
    }
    void OnRunnerComponentEvent(RunnerComponentEvent obj)
    {
        // Runs that finish while no victim is held are ignored.
        if (victimPrefab != null && obj.EventSubtype == RunnerComponentEventType.RunFinished)
        {
            if (obj.Target.gameObject == gameObject)
            {
                DropOff();
            }
        }   
    }

    void OnDisable()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerComponentEvent);
    }

    void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
    {
        if (taskInQueueEvent.EventSubtype != TaskManagerEventType.TaskProgressComplete)
            return;

        if (taskInQueueEvent.Target.Task == collectVictimTask)
        {
           PickUp(taskInQueueEvent.Target);
        }
    }

    void PickUp(TaskInQueue obj)
    {
        Debug.Log("PickUp");
        // Only one victim is held, so a second pickup before a drop-off replaces the first.
        victimPrefab = obj.Target.gameObject;
    }
    
    void DropOff()
    {
        Debug.Log("DropOff");
        victimPrefab.transform.position = desantPoint.position;
        victimPrefab.GetComponent<LevelObject>().CurrentStateName = "RunToBase";
        
        victimPrefab = null;
    }
}
