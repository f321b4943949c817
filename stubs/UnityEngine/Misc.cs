// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// Time, Screen, Input, KeyCode, Debug, PlayerPrefs, Application and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public static class Time {
    public static float time => (float)EngineCore.time;
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
}

public static class Screen {
    public static int width { get; } = 1080;
    public static int height { get; } = 1920;
}

public enum KeyCode {
    Escape
}

// The host moves the mouse and presses keys through EngineHost.
public static class Input {
    internal static bool held;
    internal static HashSet<KeyCode> down = new(), next = new();
    public static Vector3 mousePosition { get; set; }
    public static int touchCount => 0;
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    internal static void BeginFrame() { var t = down; down = next; next = t; next.Clear(); }
    internal static void Reset() { held = false; down.Clear(); next.Clear(); mousePosition = Vector3.zero; }
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    public static void LogException(Exception exception) => LogError(exception);
}

// Kept in memory for the run (EngineHost.Reset clears them).
public static class PlayerPrefs {
    static readonly Dictionary<string, object> d = new();
    public static int GetInt(string key) => d.TryGetValue(key, out var v) && v is int i ? i : 0;
    public static void SetInt(string key, int value) => d[key] = value;
    public static void DeleteAll() => d.Clear();
}

public static class Application {
    static string path = Path.Combine(Path.GetTempPath(), "game-data");
    // Set by the host; the folder is made when read, as the engine's always exists.
    public static string persistentDataPath {
        get { Directory.CreateDirectory(path); return path; }
        set { path = value; }
    }
    public static bool quitRequested { get; internal set; }
    public static void Quit() { quitRequested = true; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute {
    public readonly Type[] types;
    public RequireComponent(params Type[] types) { this.types = types; }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.All)]
public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute { }
