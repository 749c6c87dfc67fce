// Stand-in for UnityEngine.Input (legacy): a device whose keys, axes, mouse and touches the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _now = new HashSet<KeyCode>(), _prev = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static Touch[] _touches = new Touch[0], _frameTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => _frameTouches.Length;
        public static Touch[] touches => (Touch[])_frameTouches.Clone();
        public static Touch GetTouch(int index) => _frameTouches[index];

        public static bool GetKey(KeyCode key) => _now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _now.Contains(key) && !_prev.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_now.Contains(key) && _prev.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>Axis value: the value set with SetAxis, else from the arrow / WASD keys for Horizontal and Vertical.</summary>
        public static float GetAxisRaw(string axis)
        {
            if (_axes.TryGetValue(axis, out var v)) return v;
            if (axis == "Horizontal") return Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A);
            if (axis == "Vertical") return Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }
        public static float GetAxis(string axis) => GetAxisRaw(axis);
        static float Dir(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

        /// <summary>Stand-in's own: holds or releases a key (mouse buttons are KeyCode.Mouse0..6); seen from the next frame.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) _held.Add(key); else _held.Remove(key); }
        /// <summary>Stand-in's own: sets an axis value (e.g. "Horizontal"); null-like reset with ClearAxis.</summary>
        public static void SetAxis(string axis, float value) => _axes[axis] = Mathf.Clamp(value, -1f, 1f);
        public static void ClearAxis(string axis) => _axes.Remove(axis);
        /// <summary>Stand-in's own: holds or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        /// <summary>Stand-in's own: pointer position in screen pixels.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        /// <summary>Stand-in's own: the touches on the screen (seen from the next frame).</summary>
        public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];

        internal static void BeginFrame()
        {
            _prev.Clear();
            _prev.UnionWith(_now);
            _now.Clear();
            _now.UnionWith(_held);
            _frameTouches = _touches;
        }

        /// <summary>Stand-in's own: releases everything.</summary>
        public static void ResetAll()
        {
            _held.Clear(); _now.Clear(); _prev.Clear(); _axes.Clear();
            _touches = _frameTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
