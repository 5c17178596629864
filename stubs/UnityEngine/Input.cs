// Stand-in for the Unity engine, written from what src/ calls: input set by the host, time, cursor and log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space, LeftShift, Alpha1, Alpha2, A, B, C, D, R, S, V, W,
        UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0
    }

    public static class Input
    {
        // Set by the host before each frame: the keys held and the mouse axes.
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>
        /// True only on the first frame the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        /// <summary>
        /// Horizontal and Vertical give -1, 0 or 1 from A/D, S/W and the arrow keys; others, such as
        /// "Mouse X", are what the host set.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
                default:
                    axes.TryGetValue(axisName, out float value);
                    return value;
            }
        }

        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        static float Pair(KeyCode key, KeyCode other) => GetKey(key) || GetKey(other) ? 1f : 0f;

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        /// <summary>
        /// Releases every key and zeroes the axes, so a key held next is a new press.
        /// </summary>
        public static void Clear()
        {
            held.Clear();
            heldBefore.Clear();
            axes.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
