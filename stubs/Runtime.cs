// Stand-in for Unity's engine API: settings, cursor, input, time, screen and level loading; what
// only a renderer or the editor would show (labels, gizmos, log) is written to the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ExecuteInEditMode : Attribute
    {
    }

    public static class RenderSettings
    {
        public static Color ambientLight, fogColor;
        public static float fogStartDistance, fogEndDistance;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public enum KeyCode { None = 0, C = 99, L = 108, R = 114 }

    // Holds what the host pressed for this frame only.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseButtons = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseButtons.Contains(button);
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class Application
    {
        // The host builds the level's scene again when it is handed the level.
        public static Action<int> levelLoader;

        public static void LoadLevel(int index)
        {
            Host.ClearScene();
            levelLoader?.Invoke(index);
        }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { Console.WriteLine($"GUI.Label {position}: {text}"); }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size) { Console.WriteLine($"Gizmos.DrawWireCube center {center} size {size} {color}"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}

namespace UnityScript.Lang
{
    using System.Collections;

    // The script language's growable array; the framework's ArrayList does the work.
    public class Array
    {
        readonly ArrayList items = new ArrayList();

        public void Push(object value) { items.Add(value); }
        public System.Array ToBuiltin(Type type) => items.ToArray(type);
    }
}
