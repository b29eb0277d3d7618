// Replacement for GameOn.UnityHelpers: only the array Contains the game's files call.
using System;

namespace GameOn.UnityHelpers
{
    public static class ArrayExtensions
    {
        public static bool Contains<T>(this T[] array, T item)
        {
            return Array.IndexOf(array, item) >= 0;
        }
    }
}
