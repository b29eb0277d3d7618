/*
 * Plays the configured clip when a no-resource event arrives, throttled by a flag that a coroutine
 * holds for 0.2 seconds of real time. Events inside that window are ignored rather than queued. On
 * destroy it unsubscribes and stops the last audio source it started.
 */
using Level;
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using System.Collections;
using UnityEngine;
public class NoResoureSound : MonoBehaviour
{
    [SerializeField] private AudioData _noResourceSound;
    private AudioSource _noResourceAudioSource;
    private bool isPlaying = false;
    private void Awake()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<NoResourceEvent>(OnNoResourceEvent);
    }
    IEnumerator PlayWithDelay()
    {
        isPlaying = true;        
        _noResourceAudioSource = SceneSingleton<AudioManager>.Instance.PlaySound(null, _noResourceSound);
        yield return new WaitForSecondsRealtime(0.2f);
        isPlaying = false;
    }

    private void OnNoResourceEvent(NoResourceEvent noResourceEvent)
    {
        // A burst of events within the window yields a single sound, not one per event.
        if (!isPlaying)
            StartCoroutine(PlayWithDelay());
    }
    private void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<NoResourceEvent>(OnNoResourceEvent);
        if(_noResourceAudioSource!= null)
            SceneSingleton<AudioManager>.Instance.StopSound(_noResourceAudioSource);
    }
}
