/*
 * Serializable pair of a name and a float count, set by the constructor and changeable afterwards
 * through plain properties.
 */
using System;

namespace Profile
{
    [Serializable]
    public class PeristentResource
    {
        private string _name;
        private float _count;

        public PeristentResource(string name, float count)
        {
            _name = name;
            _count = count;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public float Count
        {
            get { return _count; }
            set { _count = value; }
        }
    }
}
