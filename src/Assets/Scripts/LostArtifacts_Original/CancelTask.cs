/*
 * Cancels the work of a worker that enters this trigger, unless this object is in its disabled or
 * final state. It searches every WorkComponent in the scene for the worker's current task or any
 * task listing the worker, cancels each match through the TaskManager and sets the worker's state
 * to "Canceled".
 */
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class CancelTask : MonoBehaviour
{
    [SerializeField]
    private string disabledState = "Disabled";
    [SerializeField]
    private string finalState = "Final";

    private LevelObject levelObject;
    private bool isActive;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // This reads the state of the object holding this component, not the one entering.
        var currentStateName = GetComponent<LevelObject>()?.CurrentStateName;
        if (currentStateName == disabledState || currentStateName == finalState)
        {
            isActive = false;
            return;
        }
        
        // The levelObject field is reused for the entering object.
        levelObject = collision.gameObject.GetComponent<LevelObject>();
        WorkerComponent worker = collision.gameObject.GetComponent<WorkerComponent>();
       
        if (levelObject)
        {
            // A worker already in "RunToBase" keeps its task.
            if(levelObject.CurrentStateName == "RunToBase")
            {
                return;
            }
            TaskInQueue taskToCancel = worker.CurrentTask;
            foreach (var work in FindObjectsOfType<WorkComponent>())
            {
                // Matches the worker's own task and also any other task that has this worker among
                // its workers.
                if (work.CurrentTask == taskToCancel || (work.CurrentTask != null && work.CurrentTask.Workers.Contains(worker)))
                {
                    TaskManager.Instance.CancelTask(work.CurrentTask);
                }
            }
            levelObject.CurrentStateName = "Canceled";
        }
    }
}
