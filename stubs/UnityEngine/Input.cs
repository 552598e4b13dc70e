// Stand-in for Unity's Input: keys, mouse and touches as Host sets them; "down"/"up" last for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<int> freshTouches = new HashSet<int>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition { get; internal set; }
        public static bool mousePresent => Host.mousePresent;
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();

        internal static void NextFrame()
        {
            (down, pressed) = (pressed, down);
            (up, released) = (released, up);
            pressed.Clear();
            released.Clear();
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                var t = touchList[i];
                if (freshTouches.Contains(t.fingerId)) continue;
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { touchList.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
            freshTouches.Clear();
        }

        internal static void Reset()
        {
            held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear();
            touchList.Clear(); freshTouches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
