/*
 * Turns a lever task into a puzzle step. When cycleLeverTask, started by this level object,
 * completes, every EpicColumn in the scene gets ChangeState for each configured ID. If all columns
 * then report IsOn, one unit of winResource is added to the level. The columns are collected once
 * in Start, and the task listener is removed in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;

public class CycleResourceModifier : MonoBehaviour
{
    [SerializeField]
    private List<int> columnsIDList;
    [SerializeField]
    private Task cycleLeverTask;
    [SerializeField]
    private Resource winResource;

    private LevelObject levelObject;
    private EpicColumn[] columns;
    void Start()
    {
        levelObject = GetComponent<LevelObject>();
        EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        // Columns created after Start are not part of the check.
        columns = FindObjectsOfType<EpicColumn>();
    }

    

    private void OnTaskEvent(TaskInQueueEvent taskEvent)
    {
        // The Initiator must be this object, so completions of the same task started elsewhere are
        // ignored.
        if (taskEvent.Target.Initiator == levelObject && taskEvent.EventSubtype == TaskManagerEventType.TaskCompleted)
        {
            if(cycleLeverTask == taskEvent.Target.Task)
            {
                int count = 0;
                foreach (var column in columns)
                {
                    foreach (var columnID in columnsIDList)
                    {
                        column.ChangeState(columnID);
                    }
                    if(column.IsOn)
                    {
                        count++;
                    }
                }

                // If no columns were found, 0 equals 0 and every completion grants the resource.
                if(count == columns.Length)
                {
                    var modifier = new ResourceValue();
                    modifier.Resource = winResource;
                    modifier.Count = 1;
                    Belmera.Game.Level.Level.Instance.ModifyResourceCount(modifier);
                    Debug.Log("U build bridge");
                }
            }
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }
}
