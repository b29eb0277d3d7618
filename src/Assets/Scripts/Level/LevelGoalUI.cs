/*
 * Displays one level goal as a localized label and drives its completion animation and sound.
 * LevelGoalsContainer assigns the LevelCondition setter, which fills the label, syncs the animator
 * and subscribes to LevelConditionEvent. From then on, each event whose Target is this condition
 * refreshes the text, plays the complete sound if the condition is complete, and updates the
 * animator bool. The listener is removed in OnDestroy. UpdateGoal depends on the animator fetched
 * in Awake.
 */
using System;
using DG.Tweening;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.Resources;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using HorizontalLayoutGroup = UnityEngine.UI.HorizontalLayoutGroup;
using Object = UnityEngine.Object;

namespace Level
{
    public class LevelGoalUI : MonoBehaviour
    {
        [SerializeField] private AudioData _completeSound;

        private TextMeshProUGUI _description;
        private Belmera.Game.Level.LevelCondition _levelCondition;
        private Animator _animator;

        /// <summary>
        /// Write-only, so all setup happens on assignment. The label component is looked up here
        /// rather than in Awake. The condition is cast to LevelGoal to read its localization key,
        /// so it must be a LevelGoal.
        /// </summary>
        public Belmera.Game.Level.LevelCondition LevelCondition
        {
            set
            {
                _description = GetComponentInChildren<TextMeshProUGUI>();
                _levelCondition = value;
                // A needed count above 1 shows progress, e.g. CurrentCount 2 and NeededCount 5
                // give "<description> (2/5)". Otherwise only the localized description is shown.
                if (_levelCondition.NeededCount > 1)
                {
                    _description.text = String.Format("{0} ({1}/{2})",
                        SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription),
                        _levelCondition.CurrentCount,
                        _levelCondition.NeededCount);
                }
                else
                {
                    _description.text = SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription);
                }
                UpdateGoal();
                UpdateText();
                
                SceneSingleton<EventManager>.Instance.AddEventListener<Belmera.Game.Level.LevelConditionEvent>(OnLevelConditionEvent);
            }
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<Belmera.Game.Level.LevelConditionEvent>(OnLevelConditionEvent);
        }

        private void OnLevelConditionEvent(Belmera.Game.Level.LevelConditionEvent levelConditionEvent)
        {
            if (levelConditionEvent.Target != _levelCondition)
            {
                return;
            }

            UpdateText();
         
            // The complete sound plays on every matching event while the condition is complete,
            // not only on the first change to complete.
            if (_levelCondition.IsComplete)
            {
                if (_completeSound)
                {
                    SceneSingleton<AudioManager>.Instance?.PlaySound(null, _completeSound);
                }
                else
                {
                    Debug.LogError("Sound is null" + gameObject.name, gameObject);
                }
            }
            UpdateGoal();
        }

        /// <summary>
        /// The animator's GoalComplete bool mirrors IsComplete, so the animator controller decides
        /// how a finished goal looks.
        /// </summary>
        private void UpdateGoal()
        {
            _animator.SetBool("GoalComplete", _levelCondition.IsComplete);
        }

        private void UpdateText()
        {
            if (_levelCondition.NeededCount > 1)
            {
                _description.text = String.Format("{0} ({1}/{2})",
                    SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription),
                    _levelCondition.CurrentCount,
                    _levelCondition.NeededCount);
                return;
            }

            // With NeededCount of 1 or less, a ResourceValueTrigger needing more than one unit
            // shows the level's live resource count against the required amount, e.g. 3 of 10
            // gives "(3/10)". Any other trigger leaves the text as the setter wrote it.
            if (_levelCondition.Trigger is ResourceValueTrigger)
            {
                var trigger = _levelCondition.Trigger as ResourceValueTrigger;
                if (trigger.ResourceCount > 1)
                {
                    _description.text = String.Format("{0} ({1}/{2})",
                        SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription),
                        SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(trigger.Resource),
                        trigger.ResourceCount);
                    return;
                }
                _description.text = SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription);
            }
        }
    }
}
