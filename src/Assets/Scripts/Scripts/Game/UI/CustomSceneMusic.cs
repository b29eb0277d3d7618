/*
 * Starts the scene's music 0.5 s of unscaled time after Start, passing the clip, switch type and
 * volume to the audio manager. Because the wait is real time, a zero timeScale does not delay it.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;

public class CustomSceneMusic : MonoBehaviour
{
    [SerializeField] private AudioClip _musicClip;
    [SerializeField] private float _musicVolume;
    [SerializeField] private MusicSwitchType _musicSwitchType;

    private IEnumerator Start()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        SceneSingleton<AudioManager>.Instance.PlayMusic(_musicClip, _musicSwitchType, _musicVolume);
    }
}
