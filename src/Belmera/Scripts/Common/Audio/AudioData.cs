using UnityEngine;

namespace Belmera.Common.Audio
{
    /// <summary>
    /// A sound: its clip, how loud and whether it loops.
    /// </summary>
    public class AudioData : ScriptableObject
    {
        [SerializeField]
        private AudioClip _clip;

        [SerializeField]
        private float _volume = 1f;

        [SerializeField]
        private bool _loop;

        public AudioClip Clip => _clip;

        /// <summary>
        /// Multiplied by the player's sound volume when played, so 1 means the player's full
        /// volume.
        /// </summary>
        public float Volume => _volume;

        public bool Loop => _loop;
    }
}
