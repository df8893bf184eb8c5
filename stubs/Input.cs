// Stand-in for the Unity engine's Time, Input, KeyCode, GUILayout and Debug: only the members
// the game's scripts call. Scene.cs sets the time, the keys held and the button clicked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        W,
        A,
        S,
        D,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        // True only in the first frame the key is held.
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
    }

    public static class GUILayout
    {
        internal static List<string> buttons = new List<string>();
        internal static string clicked;

        public static string TextArea(string text) => text;

        public static bool Button(string label)
        {
            buttons.Add(label);
            return label == clicked;
        }
    }

    // The engine's console is standard output here.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
