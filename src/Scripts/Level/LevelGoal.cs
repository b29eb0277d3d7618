/*
 * A cancelable level condition that also holds a serialized localization key for the goal's text,
 * exposed read-only through GoalDescription.
 */
using System;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Level
{
    [Serializable]
    public class LevelGoal : CancelableLevelCondition
    {
        public string GoalDescription
        {
            get
            {
                return _goalDescription;
            }
        }
        [SerializeField, LocalizationKey]
        private string _goalDescription;
    }
}
