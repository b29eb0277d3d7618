/*
 * A player's base settings with their defaults; subclasses add progress and answer the two
 * abstract resource methods. ProfileManager writes and reads whole profiles with
 * DataContractSerializer. Since the class is marked [Serializable], that serializer stores the
 * private fields, including those of the derived class.
 */
using System;

namespace Belmera.Common.Profiles
{
    /// <summary>
    /// A player's saved settings; games derive their own profile with their progress.
    /// </summary>
    [Serializable]
    public abstract class PlayerProfile
    {
        /// <summary>
        /// An empty name is also what ProfileManager gives a blank profile made after a corrupt
        /// file.
        /// </summary>
        private string _playerName = "";
        /// <summary>
        /// Both volumes default to 1, full volume.
        /// </summary>
        private float _soundVolume = 1f;
        private float _musicVolume = 1f;
        private bool _fullscreen = true;
        private bool _systemCursor;

        public string PlayerName
        {
            get { return _playerName; }
            set { _playerName = value; }
        }

        public float SoundVolume
        {
            get { return _soundVolume; }
            set { _soundVolume = value; }
        }

        public float MusicVolume
        {
            get { return _musicVolume; }
            set { _musicVolume = value; }
        }

        public bool Fullscreen
        {
            get { return _fullscreen; }
            set { _fullscreen = value; }
        }

        public bool SystemCursor
        {
            get { return _systemCursor; }
            set { _systemCursor = value; }
        }

        /// <summary>
        /// Resources are looked up by name in the derived profile; the base class stores none.
        /// </summary>
        public abstract float GetPersistentResourceCount(string resourceName);

        public abstract void SavePersistentResourceCount(string resourceName, float resourceCount);
    }
}
