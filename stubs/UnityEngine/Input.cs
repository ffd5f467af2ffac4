// Stand-in for the engine's input: the host sets the pointer, its button, keys and touches; the
// scripts read them. Pressed and released flags last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, LeftArrow, RightArrow, UpArrow, DownArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>
        /// Nothing here reads this field, so setting it changes no input, unlike Unity's setting.
        /// </summary>
        public static bool multiTouchEnabled;
        public static Vector3 mousePosition { get; private set; }
        static bool held, down, up;
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        /// <summary>
        /// Only button 0 is reported; any other index gives false here, while Unity also reports
        /// the secondary and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        // Host side.
        public static void Press(Vector3 position) { mousePosition = position; held = true; down = true; }
        public static void MovePointer(Vector3 position) { mousePosition = position; }
        public static void Release() { held = false; up = true; }
        public static void PressKey(KeyCode key) { keysHeld.Add(key); keysDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { keysHeld.Remove(key); keysUp.Add(key); }
        public static void SetTouches(params Touch[] list) { touches.Clear(); touches.AddRange(list); }

        internal static void EndFrame() { down = false; up = false; keysDown.Clear(); keysUp.Clear(); }
        internal static void Reset() { EndFrame(); held = false; keysHeld.Clear(); touches.Clear(); mousePosition = Vector3.zero; }
    }
}
