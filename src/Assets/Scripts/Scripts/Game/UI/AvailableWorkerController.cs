/*
 * Shows how many workers of one kind are at base by activating that many view objects. Start waits
 * briefly, collects the matching workers and their level objects, and then subscribes. Any task
 * event, or any state change of a tracked worker, recounts the workers in "AtBase". The worker
 * list is rebuilt whenever a stoned unit is unstoned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;

using UnityEngine;
using UnityEngine.UI;

public class AvailableWorkerController : MonoBehaviour
{
    [SerializeField] private string workerName;
    [SerializeField] private List<GameObject> views;

    private List<WorkerComponent> workers;
    private List<LevelObject> workersObjects;

    private IEnumerator Start()
    {
        // The scan waits 0.2 s of unscaled time. Workers that appear later are picked up only when
        // UnstonedHandler rebuilds the list.
        yield return new WaitForSecondsRealtime(0.2f);
        
        UpdateWorkerList();

        EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        StonedUnit.UnstonedHandler += UpdateWorkerList;
        
        UpdateView();
    }

    private void UpdateWorkerList()
    {
        workers = FindObjectsOfType<WorkerComponent>().ToList();
        // Matching is a substring test on the GameObject name, so a workerName of "Miner" also
        // keeps "Miner (1)".
        workers.RemoveAll(w => !w.name.Contains(workerName));
        
        workersObjects = new List<LevelObject>();
        foreach (WorkerComponent worker in workers)
        {
            workersObjects.Add(worker.LevelObject);
        }
        
    }

    private void OnTaskEvent(TaskInQueueEvent obj)
    {
        UpdateView();
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.EventSubtype != LevelObjectEventType.StateChanged)
            return;

        if (!workersObjects.Contains(obj.Target))
            return;

        UpdateView();
    }

    private void UpdateView()
    {
        int availableWorkers = 0;

        foreach (LevelObject levelObject in workersObjects)
        {
            if (levelObject.CurrentStateName == "AtBase")
            {
                availableWorkers++;
            }
        }

        for (int i = 0; i < views.Count; i++)
        {
            // Views fill from the front. With 3 views and 2 workers at base, views 0 and 1 are
            // shown and view 2 is hidden. Workers beyond the view count are not shown.
            views[i].SetActive(i + 1 <= availableWorkers);
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
        StonedUnit.UnstonedHandler -= UpdateWorkerList;
    }
}
