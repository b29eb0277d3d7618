/*
 * Keeps one looping AudioSource for music, created in Init, and adds or reuses further
 * AudioSources on the same object for sounds. Every volume is a clip's own volume times the
 * player's volume, read from the active profile when there is one. _sounds keeps each playing
 * source with its clip volume so that SetSoundVolume can rescale them. PlayMusic first cancels any
 * running fade, then resumes the clip already loaded, starts at once for Immediate or when nothing
 * plays, or else runs SwitchMusic, which fades the old music out and then fades the new one in or
 * starts it after a pause.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Audio
{
    public enum MusicSwitchType
    {
        // The new music starts at once.
        Immediate,
        // The music playing fades out, then the new one fades in.
        SOFT,
        // The music playing fades out, and the new one starts after a pause.
        Delayed
    }

    /// <summary>
    /// Plays the music and the sounds at the player's volumes. Kept across scenes, so that the music goes on.
    /// </summary>
    public class AudioManager : ApplicationSingleton<AudioManager>
    {
        [SerializeField]
        private float _fadeTime = 1f;

        /// <summary>
        /// Each sound source with its clip's own volume, before the player's sound volume is
        /// applied.
        /// </summary>
        private readonly List<(AudioSource source, float volume)> _sounds = new List<(AudioSource, float)>();
        private AudioSource _music;
        private float _musicClipVolume = 1f;
        private float _soundVolume = 1f;
        private float _musicVolume = 1f;

        protected override void Init()
        {
            _music = gameObject.AddComponent<AudioSource>();
            _music.loop = true;
            // With no active profile, both player volumes stay at 1.
            PlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PlayerProfile>();
            if (profile != null)
            {
                _soundVolume = profile.SoundVolume;
                _musicVolume = profile.MusicVolume;
            }
        }

        public void SetSoundVolume(float volume)
        {
            _soundVolume = volume;
            foreach (var (source, soundVolume) in _sounds)
            {
                source.volume = soundVolume * volume;
            }
        }

        public void SetMusicVolume(float volume)
        {
            _musicVolume = volume;
            // Example: a clip volume of 0.5 and a player volume of 0.8 give 0.4.
            _music.volume = _musicClipVolume * volume;
        }

        public void PlayMusic(AudioClip clip, MusicSwitchType switchType, float volume = 1f)
        {
            // Stops a running switch so that it can't start its clip after this call.
            StopAllCoroutines();
            // A null clip never counts as already loaded, so passing null ends in StartMusic with
            // no clip, which stops the music.
            if (clip != null && clip == _music.clip)
            {
                _musicClipVolume = volume;
                _music.volume = _musicClipVolume * _musicVolume;
                _music.UnPause();
                if (!_music.isPlaying)
                {
                    _music.Play();
                }
                return;
            }
            if (switchType == MusicSwitchType.Immediate || !_music.isPlaying)
            {
                StartMusic(clip, volume, 1f);
                return;
            }
            StartCoroutine(SwitchMusic(clip, volume, switchType));
        }

        public void PauseMusic()
        {
            _music.Pause();
        }

        private IEnumerator SwitchMusic(AudioClip clip, float volume, MusicSwitchType switchType)
        {
            yield return Fade(1f, 0f);
            _music.Stop();
            if (switchType == MusicSwitchType.Delayed)
            {
                yield return new WaitForSecondsRealtime(_fadeTime);
                StartMusic(clip, volume, 1f);
                yield break;
            }
            StartMusic(clip, volume, 0f);
            yield return Fade(0f, 1f);
            // The fade loop ends before t reaches the fade time, so the final volume is set
            // exactly here.
            _music.volume = _musicClipVolume * _musicVolume;
        }

        // Moves the music's volume from one share of its full volume to another over the fade time.
        private IEnumerator Fade(float from, float to)
        {
            // Unscaled time keeps fades running while Time.timeScale is 0. Example: fade time 1 s,
            // from 1 to 0, gives a factor of 0.75 at t = 0.25.
            for (float t = 0f; t < _fadeTime; t += Time.unscaledDeltaTime)
            {
                _music.volume = _musicClipVolume * _musicVolume * (from + (to - from) * t / _fadeTime);
                yield return null;
            }
        }

        private void StartMusic(AudioClip clip, float volume, float fade)
        {
            _music.Stop();
            _music.clip = clip;
            _musicClipVolume = volume;
            // fade is 0 when a fade-in follows and 1 otherwise.
            _music.volume = volume * _musicVolume * fade;
            if (clip != null)
            {
                _music.Play();
            }
        }

        public AudioSource PlaySound(AudioComponent source, AudioData audioData)
        {
            if (audioData == null || audioData.Clip == null)
            {
                return null;
            }
            // Finished sources are dropped from the list; their components stay on the object and
            // are reused below.
            _sounds.RemoveAll(s => !s.source.isPlaying);
            // Any idle AudioSource other than the music one is reused; otherwise a new one is
            // added.
            AudioSource sound = GetComponents<AudioSource>().FirstOrDefault(s => s != _music && !s.isPlaying) ?? gameObject.AddComponent<AudioSource>();
            sound.clip = audioData.Clip;
            sound.loop = audioData.Loop;
            sound.volume = audioData.Volume * _soundVolume;
            sound.Play();
            _sounds.Add((sound, audioData.Volume));
            return sound;
        }

        public void StopSound(AudioSource audioSource)
        {
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }

        public void StopAllSounds()
        {
            foreach (var (source, _) in _sounds)
            {
                source.Stop();
            }
            _sounds.Clear();
        }
    }
}
