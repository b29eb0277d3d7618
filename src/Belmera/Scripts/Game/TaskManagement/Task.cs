using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Localization;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    /// <summary>
    /// Something a worker can be ordered to do with a level object: what it costs, how long the work takes and the state it leaves the object in.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Task")]
    public class Task : ScriptableObject
    {
        [SerializeField]
        [LocalizationKey]
        private string _taskDescription;

        [SerializeField]
        private List<TaskCost> _taskCostsNew = new List<TaskCost>();

        [SerializeField]
        private float _workTime = 1f;

        [SerializeField]
        private string _targetState;

        public string TaskDescription => _taskDescription;

        public List<TaskCost> TaskCostsNew => _taskCostsNew;

        public float WorkTime => _workTime;

        public string TargetState => _targetState;

        public IEnumerable<TaskCost> GetCurrentCosts(LevelObject.LevelObject levelObject)
        {
            return _taskCostsNew;
        }

        public bool IsTaskAvailable(LevelObject.LevelObject levelObject)
        {
            return GetCurrentCosts(levelObject).All(c => c.IsAvailable());
        }
    }

    /// <summary>
    /// A task's price in one resource; a worker resource is the number of those workers the task needs.
    /// </summary>
    [Serializable]
    public class TaskCost
    {
        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private float _resourceCount;

        public Resource Resource => _resource;

        public float ResourceCount => _resourceCount;

        public bool IsAvailable()
        {
            return SceneSingleton<Level.Level>.Instance.GetResourceCount(_resource) >= _resourceCount;
        }
    }
}
