/*
 * Holds a level's authored settings: serialized starting resources and restricted tasks, plus
 * abstract condition lists that each concrete config supplies. Level copies OnLevelResources into
 * its counts at Init and watches WinConditions to decide when the level is won.
 */
using System.Collections.Generic;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.Level
{
    /// <summary>
    /// A level's settings: the resources it starts with, the tasks it forbids, and its goals, dialogs and tutorials.
    /// </summary>
    public abstract class LevelConfig : ScriptableObject
    {
        [SerializeField]
        private List<ResourceValue> _onLevelResources = new List<ResourceValue>();

        [SerializeField]
        private List<Task> _restrictedTasks = new List<Task>();

        /// <summary>
        /// Exposed only as IEnumerable, while RestrictedTasks hands out the mutable List itself.
        /// </summary>
        public IEnumerable<ResourceValue> OnLevelResources => _onLevelResources;

        public List<Task> RestrictedTasks => _restrictedTasks;

        public abstract bool ResourcesAreLimited { get; }

        public abstract IEnumerable<string> CheatResourcesNames { get; }

        public abstract IEnumerable<LevelCondition> WinConditions { get; }

        public abstract IEnumerable<LevelCondition> LooseConditions { get; }

        public abstract IEnumerable<LevelCondition> Dialogs { get; }

        public abstract IEnumerable<LevelCondition> Tutorials { get; }

        public abstract IEnumerable<LevelCondition> BonusTriggers { get; }
    }
}
