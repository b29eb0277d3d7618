/*
 * Plays a one-off fireworks effect. On wake it takes its first child, moves it under the scene's
 * level singleton while keeping its local transform, and hides it. Show starts a coroutine that,
 * after 0.1 seconds, pauses the music, plays the fireworks sound through the audio manager and
 * activates that child. When this object is destroyed, any sound it started is stopped.
 */
using System.Collections;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class Fireworks : MonoBehaviour
    {
        [SerializeField]
        private AudioData _fireworksSound;
        private AudioSource _fireworksAudioSource;
        [SerializeField]
        private Dialogs.DialogsUI _dialogs;
        private Coroutine _coroutine;
        private Transform _firework;

        void Awake()
        {
            // At least one child is required. After reparenting, the child belongs to the level,
            // so it is not destroyed when this object is.
            _firework = transform.GetChild(0);
            _firework.SetParent(SceneSingleton<Belmera.Game.Level.Level>.Instance.transform, false);
            _firework.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // The audio source is set only after Show's 0.1 second delay, so it is still null if
            // this object is destroyed before the sound began.
            if (_fireworksAudioSource != null)
            {
                SceneSingleton<AudioManager>.Instance.StopSound(_fireworksAudioSource);
            }

            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
        }

        public void Show()
        {
            StartCoroutine(WaitForShow());
        }

        private IEnumerator WaitForShow()
        {
            var wait = new WaitForSeconds(0.1f);
            yield return wait;

            SceneSingleton<AudioManager>.Instance.PauseMusic();
            _fireworksAudioSource =
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _fireworksSound);

            _firework.gameObject.SetActive(true);
            yield break;
        }
    }
}
