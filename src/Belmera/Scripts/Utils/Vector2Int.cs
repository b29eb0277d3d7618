using System;
using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// A pair of whole numbers, such as the two ends of a nav graph edge.
    /// </summary>
    [Serializable]
    public struct Vector2Int
    {
        [SerializeField]
        private int _x;

        [SerializeField]
        private int _y;

        public Vector2Int(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public int x => _x;

        public int y => _y;
    }
}
