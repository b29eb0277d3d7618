/*
 * Pause menu window that ties the level's Paused flag to the menu. Show pauses the level and mutes
 * LevelTimer's warning sound, and Close undoes both. Losing application focus opens it. The
 * buttons restart the scene or leave for a map scene or the main menu, each setting Paused before
 * SceneSwitcher loads the next scene.
 */
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using Profile;
using DG.Tweening;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.AudioComponent;

namespace Level
{
    public class LevelMenu : Window
    {
        [SerializeField] private Window _optionsWindow;

        private void OnApplicationFocus(bool hasFocus)
        {
            // Outside the editor, losing focus during play opens the menu; in the editor, focus
            // changes do not pause.
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused && !hasFocus && !Application.isEditor)
            {
                Show();
            }

            // Global audio goes silent while unfocused and returns to full volume on focus.
            if (hasFocus)
            {
               AudioListener.volume = 1f;
            }
            else
            {
                AudioListener.volume = 0f;
            }
            // On each focus change, every DOTween tween jumps to its end, with callbacks run.
            DOTween.CompleteAll(true);
        }

        public override void Show()
        {
            base.Show();
            SceneSingleton<LevelTimer>.Instance.Mute();
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
        }

        public override void Close()
        {
            base.Close();
            SceneSingleton<LevelTimer>.Instance.UnMute();
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = false;
        }
        
        public void Options()
        {
            _optionsWindow.Show();
        }

        public void Restart()
        {
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// A level not yet complete is recorded as complete with 0 stars before going to the map;
        /// an existing completed result is left unchanged.
        /// </summary>
        public void NextLevel()
        {
            var levelResult = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult(SceneManager.GetActiveScene().name);
            if (!levelResult.Complete)
            {
                levelResult.Complete = true;
                levelResult.StarsCount = 0;
            }

            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
             SceneSingleton<SceneSwitcher>.Instance.SwitchScene("Map");
        }
        public void ToMap()
        {
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
            var levelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as LostArtifactsLevelConfig;
            // LevelNum is parsed as a whole number; levels numbered above 40 go to the "MapCE"
            // scene, others to "Map".
            if (int.Parse(levelConfig.LevelNum) > 40)
            {
                SceneSingleton<SceneSwitcher>.Instance.SwitchScene("MapCE");
            } else
            {
                SceneSingleton<SceneSwitcher>.Instance.SwitchScene("Map");
            }
        }
        public void ToMainMenu()
        {
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene("Main");
        }
    }
}
