/*
 * Serializable holder of one level's outcome: its name, whether it was completed and its star
 * count, each a plain get and set over a private field.
 */
using System;

namespace Profile
{
    [Serializable]
    public class LevelResult
    {
        private string _levelName;
        private bool _complete;
        private int _starsCount;

        public string LevelName
        {
            get { return _levelName; }
            set { _levelName = value; }
        }

        public bool Complete
        {
            get { return _complete; }
            set { _complete = value; }
        }

        public int StarsCount
        {
            get { return _starsCount; }
            set { _starsCount = value; }
        }
    }
}
