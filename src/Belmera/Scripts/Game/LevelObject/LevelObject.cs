using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// An object of the level, in one of its named states.
    /// </summary>
    public class LevelObject : MonoBehaviour
    {
        [SerializeField]
        private List<State.State> _states = new List<State.State>();

        [SerializeField]
        private string _currentStateName;

        public State.State CurrentState => _states.Find(s => s.Name == _currentStateName);
    }
}
