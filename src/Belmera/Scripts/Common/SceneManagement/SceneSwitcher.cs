/*
 * SwitchScene records the scene being left and starts a coroutine. The coroutine dispatches Start,
 * waits one frame, loads the scene asynchronously, dispatches Progress each frame until the load
 * is done, then dispatches FakeProgress. The parameterless SwitchScene goes back to the recorded
 * scene.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Belmera.Common.SceneManagement
{
    public enum SceneSwitcherEventType
    {
        Start,
        Progress,
        FakeProgress
    }

    public class SceneSwitcherEvent : BaseEvent<SceneSwitcherEventType, SceneSwitcher>
    {
        public SceneSwitcherEvent(SceneSwitcherEventType subtype, SceneSwitcher target, float progress = 0f)
        {
            EventSubtype = subtype;
            Target = target;
            Progress = progress;
        }

        /// <summary>
        /// Holds AsyncOperation.progress for Progress events; Start and FakeProgress leave it at
        /// the default of 0.
        /// </summary>
        public float Progress { get; }
    }

    /// <summary>
    /// Loads a scene in the background and tells the preloader how far it got. With no name, goes back to the scene the
    /// player came from (from a level, the map that started it).
    /// </summary>
    public class SceneSwitcher : ApplicationSingleton<SceneSwitcher>
    {
        /// <summary>
        /// Null until the first switch to a scene other than the active one.
        /// </summary>
        private string _previousScene;

        public void SwitchScene(string sceneName)
        {
            string activeScene = SceneManager.GetActiveScene().name;
            // Reloading the active scene keeps the earlier value, e.g. Map to Level1 records Map,
            // and reloading Level1 still leaves Map to go back to.
            if (activeScene != sceneName)
            {
                _previousScene = activeScene;
            }
            StartCoroutine(DoSwitchScene(sceneName));
        }

        public void SwitchScene()
        {
            SwitchScene(_previousScene);
        }

        private IEnumerator DoSwitchScene(string sceneName)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.Start, this));
            // One frame passes after Start before loading begins, so whatever the Start listeners
            // change is drawn for a frame.
            yield return null;
            AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName);
            while (!loading.isDone)
            {
                // The event is sent only while the load is unfinished, so its value stays below
                // completion; the end is signalled by the FakeProgress event that follows.
                SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.Progress, this, loading.progress));
                yield return null;
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.FakeProgress, this));
        }
    }
}
