// Stand-in for Unity's Time, Debug (to standard error), Resources, ScriptableObject, Input, SceneManager and the Inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Frame time of the host's fixed steps; "real" time is the unscaled sum of the steps.
    public static class Time
    {
        internal static double now, unscaledNow;
        static float delta, unscaledDelta;

        public static float time => (float)now;
        public static float deltaTime => delta;
        public static float unscaledTime => (float)unscaledNow;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            delta = dt * timeScale;
            now += delta;
            unscaledNow += dt;
        }

        internal static void Reset()
        {
            now = unscaledNow = 0;
            delta = unscaledDelta = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Error("Error: " + Text(message));
        public static void LogException(Exception exception) => Error("Exception: " + exception);
        static string Text(object message) => message?.ToString() ?? "Null";
        static void Error(string line)
        {
            EngineHost.Errors.Add(line);
            Console.Error.WriteLine(line);
        }
    }

    // Load returns what the host registered under the path, or null.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => assets[path] = asset;
        public static Object Load(string path) => assets.TryGetValue(path, out var a) && a ? a : null;
        internal static void Reset() => assets.Clear();
    }

    public class ScriptableObject : Object
    {
        // Serializer defaults, then Awake and OnEnable, as Unity does for a new instance.
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            Serializer.ApplyDefaults(so);
            Lifecycle.Send(so, "Awake");
            Lifecycle.Send(so, "OnEnable");
            return so;
        }
    }

    // The mouse is set by the host; it sends no keys (the phone has none), so none reads as down.
    public static class Input
    {
        static readonly bool[] buttons = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) => button >= 0 && button < buttons.Length && buttons[button];
        public static void SetMouseButton(int button, bool down) => buttons[button] = down;
        public static bool GetKeyDown(KeyCode key) => false;

        internal static void Reset()
        {
            Array.Clear(buttons);
            mousePosition = Vector3.zero;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) => menuItem = itemName;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The old scene is destroyed (except DontDestroyOnLoad objects) and the host builds scene i.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(sceneBuildIndex);
    }
}
