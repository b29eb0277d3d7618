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

        public float Progress { get; }
    }

    /// <summary>
    /// Loads a scene in the background and tells the preloader how far it got.
    /// </summary>
    public class SceneSwitcher : ApplicationSingleton<SceneSwitcher>
    {
        public void SwitchScene(string sceneName)
        {
            StartCoroutine(DoSwitchScene(sceneName));
        }

        private IEnumerator DoSwitchScene(string sceneName)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.Start, this));
            yield return null;
            AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName);
            while (!loading.isDone)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.Progress, this, loading.progress));
                yield return null;
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.FakeProgress, this));
        }
    }
}
