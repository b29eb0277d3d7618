/*
 * Runs the level map. Each LevelButton gets a click handler, and on start the last active
 * non-bonus button is selected. A second click on the selected level within 0.2 s loads its scene
 * through SceneSwitcher, unless the map is locked. A selection moves the selector to the button
 * and restarts its particle trail a frame later. When cheats are enabled, a GUI button completes
 * the next unfinished level.
 */
using System.Collections;
using System.Collections.Generic;
using Profile;
using Belmera.Common;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class Map : MonoBehaviour
    {
        [SerializeField]
        private List<LevelButton> _levelButtons;
        [SerializeField]
        private Image _selectedLevelImage;
        [SerializeField]
        private ParticleSystem _selectorTrailPS;
        /// <summary>
        /// Time of the last selection, used to detect a double click.
        /// </summary>
        private float _lastClickTime;
        private string _selectedLevel;
        /// <summary>
        /// Set by Lock and Unlock. It only blocks PlayLevel; selecting still works while locked.
        /// </summary>
        private bool isLocked;
        
        public void PlayLevel()
        {
            if (isLocked)
            {
                return;
            }
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene(_selectedLevel);
        }

        public void Lock()
        {
            isLocked = true;
        }

        public void Unlock()
        {
            isLocked = false;
        }

        private void Awake()
        {
            LostArtifactsPlayerProfile.Initialize();
        }

        private void Start()
        {
            // Reactivates the active profile under its own PlayerName before the buttons read
            // progress.
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);

            // Starts from the first button; each later active non-bonus button replaces it, so the
            // last such button in list order wins.
            var levelButton = _levelButtons[0];
            foreach (var level in _levelButtons)
            {
                // In C# 5 and later each foreach iteration has its own `level`, so each listener
                // receives its own button.
                level.GetComponent<Button>().onClick.AddListener(() => OnLevelSelected(level));

                if (level.GetComponent<CollectorObject>() == null)
                {
                    if (level.IsActive() && !level.IsBonus)
                    {
                        levelButton = level;
                    }
                }
                else
                {
                    if (level.IsActive() && !level.IsBonus)
                    {
                        levelButton = level;
                    }
                }
            }

            // If the chosen button is inactive, nothing is selected and _selectedLevel stays null.
            OnLevelSelected(levelButton);
        }

        private void OnLevelSelected(LevelButton levelButton)
        {
            if (!levelButton.Active)
            {
                return;
            }

            // Example: a click at t=10.00 selects a level; a second click on the same scene at
            // 10.15 plays it, while one at 10.30 only reselects and restarts the timer.
            if (levelButton.LevelScene == _selectedLevel && Mathf.Abs(_lastClickTime - Time.time) < .2f)
            {
                PlayLevel();
                return;
            }

            _lastClickTime = Time.time;
            _selectedLevelImage.transform.parent.position = levelButton.transform.position;

            StartCoroutine(EnableInNextFrame());
            _selectedLevel = levelButton.LevelScene;
        }

        private IEnumerator EnableInNextFrame()
        {
            // The trails module is a handle into the particle system, so changing enabled here
            // acts on the live system. The renderer materials are cached and reassigned after the
            // frame.
            var trails = _selectorTrailPS.trails;
            var renderer = _selectorTrailPS.GetComponent<Renderer>();
            var mats = renderer.materials;
            trails.enabled = false;
            
            yield return new WaitForEndOfFrame();

            trails.enabled = true;
            renderer.materials = mats;
        }


        private void OnGUI()
        {
            if (!Cheats.Enabled)
                return;
            
            if (GUI.Button(new Rect(200, 0, 300, 30), "Unlock next level"))
            {
                // Works through the levels in button order and stops at the first incomplete one.
                // It marks that level complete with 3 stars, then dispatches an unlock so
                // listeners refresh.
                foreach (var level in _levelButtons)
                {
                    if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult(level.LevelScene).Complete)
                    {
                        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult(level.LevelScene).Complete = true;
                        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult(level.LevelScene).StarsCount = 3;
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelUnlockEvent(LevelUnlockEventType.Unlocked));
                        
                        return;
                    }
                }
            }
        }
    }
}
