using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Utils.Tags
{
    /// <summary>
    /// The tags of a level object or a tutorial step.
    /// </summary>
    [Serializable]
    public class TagCollection
    {
        [SerializeField]
        private List<string> _tags = new List<string>();

        public TagCollection()
        {
        }

        public TagCollection(params string[] tags)
        {
            _tags.AddRange(tags);
        }

        public IEnumerable<string> Tags => _tags;

        /// <summary>
        /// True when the collection holds every one of the tags.
        /// </summary>
        public bool Contains(IEnumerable<string> tags)
        {
            return tags.All(_tags.Contains);
        }
    }
}
