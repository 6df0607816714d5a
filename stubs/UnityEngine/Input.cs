// Stand-in for the Unity engine's Input device and Cursor (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        internal static IEnumerable<KeyCode> KeysDownThisFrame => s_down;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_held.Add(key))
            {
                s_pendingDown.Add(key);
            }
            else if (!down && s_held.Remove(key))
            {
                s_pendingUp.Add(key);
            }
        }

        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            s_down.UnionWith(s_pendingDown);
            s_up.UnionWith(s_pendingUp);
            s_pendingDown.Clear();
            s_pendingUp.Clear();
        }

        public static bool GetKey(KeyCode key) => s_held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool anyKey => s_held.Count > 0;

        /// <summary>
        /// Gives the raw -1, 0 or 1 from the keys at once, whereas Unity smooths GetAxis over
        /// several frames by the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) => ReadAxis(axisName);

        public static float GetAxisRaw(string axisName)
        {
            float v = ReadAxis(axisName);
            return v > 0f ? 1f : v < 0f ? -1f : 0f;
        }

        private static float ReadAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical":
                    return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                default:
                    // An unknown axis name gives 0 here. Unity throws an ArgumentException for an
                    // axis that is not set up in the Input Manager.
                    return 0f;
            }
        }

        public static void ResetInputAxes()
        {
            // Keys stay released here until SetKey presses them again, whereas Unity zeroes input
            // for one frame only. Presses still pending from SetKey are kept and show up at the
            // next BeginFrame.
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }
    }

    internal enum EventType
    {
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Layout = 8,
    }

    public sealed class Event
    {
        public static Event current { get; internal set; } = new Event();

        internal EventType type { get; set; } = EventType.Layout;

        public KeyCode keyCode { get; internal set; }

        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
    }
}
