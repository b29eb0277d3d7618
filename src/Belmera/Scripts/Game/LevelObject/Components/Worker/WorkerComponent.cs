using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    /// <summary>
    /// A worker: waits at its base ("AtBase"), runs to the work place of a task ("Run"), works there ("Work") and runs back
    /// ("RunToBase") with what the work gave, which the level gets when it arrives.
    /// </summary>
    [RequireComponent(typeof(RunnerComponent))]
    public class WorkerComponent : MonoBehaviour
    {
        [SerializeField]
        private Resource _workerResource;

        [SerializeField]
        private string _baseTag = "Main Base";

        private TaskInQueue _currentTask;

        public TaskInQueue CurrentTask => _currentTask;

        public LevelObject LevelObject => GetComponent<LevelObject>();

        public Resource WorkerResource => _workerResource;

        public NavGraphPoint BasePoint => GameObject.FindGameObjectWithTag(_baseTag).GetComponent<NavGraphPoint>();

        public bool IsFree => _currentTask == null && LevelObject.CurrentStateName == "AtBase";

        private RunnerComponent Runner => GetComponent<RunnerComponent>();

        public void GoToWork(TaskInQueue taskInQueue, WorkComponent work)
        {
            _currentTask = taskInQueue;
            NavGraphPoint waypoint = work.OccupyWaypoint(BasePoint.AffectedEdges);
            LevelObject.CurrentStateName = "Run";
            Runner.RunTo(waypoint, () =>
            {
                LevelObject.CurrentStateName = "Work";
                work.Arrive(this);
            });
        }

        // Back to the base, from the work done or from a cancelled task, with what the worker carries.
        public void GoToBase(List<ResourceValue> backpack = null)
        {
            _currentTask = null;
            LevelObject.CurrentStateName = "RunToBase";
            Runner.RunTo(BasePoint, () =>
            {
                Runner.Unload(backpack);
                LevelObject.CurrentStateName = "AtBase";
            });
        }
    }
}
