/*
 * Serializable LevelCondition that holds one tutorial step's data in Inspector-set fields: a
 * localization-key text, speaker text, a position, a sprite, a tag collection, restricted tasks
 * and a close trigger. Each property returns its field directly, and Position is the only one that
 * also has a setter.
 */
using Belmera.Common.Localization;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using System;
using UnityEngine;

namespace Level.Tutorial
{
    [Serializable]
    public class Tutorial : LevelCondition
    {
        [SerializeField]
        [LocalizationKey]
        private string _text;

        [SerializeField] private string _speakerText;
        [SerializeField] private Position _position;
        [SerializeField] private Sprite _sprite;
        [SerializeField] private TagCollection _tagCollection;

        /// <summary>
        /// RestrictedTasks returns this array itself rather than a copy, so a caller that edits its
        /// elements changes the stored data.
        /// </summary>
        [SerializeField]
        private Task[] _restrictedTasks;

        [SerializeField]
        private BaseTrigger _closeTrigger;

        public string Text => _text;

        public string SpeakerText => _speakerText;

        public TagCollection TagCollection => _tagCollection;

        public Position Position
        {
            get => _position;
            set => _position = value;
        }

        public Sprite Image => _sprite;

        public Task[] RestrictedTasks => _restrictedTasks;

        public BaseTrigger CloseTrigger => _closeTrigger;
    }
}
