/*
 * Plays a sound for each no-path event from the scene's event manager, but starts at most one play
 * per 0.2 seconds of real time. A coroutine holds a flag for that window, and events arriving
 * inside it are dropped. The most recent audio source is stopped when the component is destroyed.
 */
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using System.Collections;
using UnityEngine;
public class NoPathSound : MonoBehaviour
{
    [SerializeField] private AudioData _noPathSound;
    private AudioSource _noPathAudioSource;
    private bool isPlaying = false;
    private void Awake()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<Level.ContextMenu.NoPathEvent>(OnNoPathEvent);
    }
    IEnumerator PlayWithDelay()
    {
        isPlaying = true;
        _noPathAudioSource = SceneSingleton<AudioManager>.Instance.PlaySound(null, _noPathSound);
        // A realtime wait keeps the throttle working even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.2f);
        isPlaying = false;
    }

    private void OnNoPathEvent(Level.ContextMenu.NoPathEvent noResourceEvent)
    {
        Log.s = "no path";
        if (!isPlaying)
            StartCoroutine(PlayWithDelay());
    }
    private void OnDestroy()
    {
        // The null-conditional skips unsubscribing when no event manager instance is returned.
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<Level.ContextMenu.NoPathEvent>(OnNoPathEvent);
        if (_noPathAudioSource != null)
            SceneSingleton<AudioManager>.Instance.StopSound(_noPathAudioSource);
    }
}
