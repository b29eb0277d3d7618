// Stand-in for Unity: keyboard and mouse input, as the host set it for the frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97,
        P = 112,
        W = 119,
        F2 = 283,
        F5 = 286,
        F6 = 287,
        F11 = 292,
        Mouse0 = 323
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => Up.Contains(key);

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        /// <summary>
        /// Only button 0 is read, so any other button gives false here, where Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Down.Contains(KeyCode.Mouse0);

        public static bool GetMouseButtonUp(int button) => button == 0 && Up.Contains(KeyCode.Mouse0);

        public static bool GetMouseButton(int button) => button == 0 && Held.Contains(KeyCode.Mouse0);

        internal static void Reset()
        {
            Down.Clear();
            Up.Clear();
            Held.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
