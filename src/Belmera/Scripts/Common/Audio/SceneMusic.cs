/*
 * Holds a scene's clip, switch type (SOFT by default) and volume, and hands them to the shared
 * AudioManager when the component starts; PlayMusic can be called again later.
 */
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Audio
{
    /// <summary>
    /// The scene's music, started with the scene.
    /// </summary>
    public class SceneMusic : MonoBehaviour
    {
        [SerializeField]
        private AudioClip _music;

        [SerializeField]
        private MusicSwitchType _switchType = MusicSwitchType.SOFT;

        [SerializeField]
        private float _volume = 1f;

        private void Start()
        {
            PlayMusic();
        }

        public void PlayMusic()
        {
            SceneSingleton<AudioManager>.Instance.PlayMusic(_music, _switchType, _volume);
        }
    }
}
