// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): touches, mouse and keys a host or test sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // What the host or test sets applies from the next Engine.Step on; keys and buttons stay held until released,
    // and a touch set as Began or Moved stays on as Stationary until it is set again (Ended removes it after that frame).
    public static class Input
    {
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
        static List<Touch> touchesNext = new List<Touch>();
        static Touch[] current = new Touch[0];
        static Vector3 mouseNext;

        /// <summary>
        /// Only stored here: every touch that is set still appears in touchCount and touches when
        /// this is false, unlike Unity, which then reports at most one touch.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysPrev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysPrev.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static void SetKey(KeyCode key, bool down) { if (down) keysNext.Add(key); else keysNext.Remove(key); }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetMousePosition(Vector3 position) { mouseNext = position; }
        public static void SetTouches(params Touch[] next) { touchesNext = new List<Touch>(next); }

        internal static void NextFrame()
        {
            keysPrev.Clear(); keysPrev.UnionWith(keys);
            keys.Clear(); keys.UnionWith(keysNext);
            mousePosition = mouseNext;
            current = touchesNext.ToArray();
            touchesNext = new List<Touch>();
            foreach (Touch t in current)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch held = t;
                held.phase = TouchPhase.Stationary;
                held.deltaPosition = Vector2.zero;
                touchesNext.Add(held);
            }
        }

        internal static void Reset()
        {
            keysNext.Clear(); keys.Clear(); keysPrev.Clear();
            touchesNext.Clear(); current = new Touch[0];
            mouseNext = mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
