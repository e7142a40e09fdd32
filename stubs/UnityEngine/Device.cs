// Stand-in for Unity's device access: Input (there is no input device here, so nothing is ever pressed or touched),
// Screen (a fixed 1280x720 landscape screen the host may change) and Handheld.
using System;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, C = 99, L = 108, V = 118 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Handheld
    {
        // No motor to run.
        public static void Vibrate() { }
    }
}
