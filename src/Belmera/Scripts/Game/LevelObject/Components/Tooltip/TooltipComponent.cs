using System;
using System.Collections.Generic;
using Belmera.Common.Localization;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tooltip
{
    /// <summary>
    /// The tooltip of a level object in one of its states.
    /// </summary>
    [Serializable]
    public class TooltipState
    {
        [SerializeField]
        private string _stateName;

        [SerializeField]
        [LocalizationKey]
        private string _tooltipText;

        public string StateName => _stateName;

        public string TooltipText => _tooltipText;
    }

    /// <summary>
    /// The tooltips of a level object by state.
    /// </summary>
    public class TooltipComponent : MonoBehaviour
    {
        [SerializeField]
        private List<TooltipState> _states = new List<TooltipState>();

        public TooltipState GetCurrentState()
        {
            string stateName = GetComponent<LevelObject>().CurrentStateName;
            return _states.Find(s => s.StateName == stateName);
        }
    }
}
