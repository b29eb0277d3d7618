using System;
using System.Collections.Generic;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.State
{
    /// <summary>
    /// A named state of a level object: the animation it plays and the tasks the player can order in it.
    /// </summary>
    [Serializable]
    public class State
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private string _animatorStateName;

        [SerializeField]
        private List<Task> _tasks = new List<Task>();

        public string Name => _name;

        public string AnimatorStateName => string.IsNullOrEmpty(_animatorStateName) ? _name : _animatorStateName;

        public List<Task> Tasks => _tasks;
    }
}
