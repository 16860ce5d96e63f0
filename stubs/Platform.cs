// Stand-in for the game engine (UnityEngine): input, application, saved preferences, log and the
// script attributes. Not the engine; a plain replacement so the game's scripts run here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, E = 101, Q = 113 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as the host feeds it: button presses and releases last one frame, touches one frame.</summary>
    public static class Input
    {
        internal static readonly bool[] down = new bool[3], held = new bool[3], up = new bool[3];
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();
        /// <summary>
        /// An axis name that was never set gives 0 here, whereas Unity throws for an axis not set
        /// up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        internal static void EndFrame()
        {
            Array.Clear(down); Array.Clear(up);
            touchList.Clear();
        }

        internal static void Reset()
        {
            EndFrame(); Array.Clear(held); axes.Clear(); keys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always false here, whereas Unity gives true on phone and tablet builds.
        /// </summary>
        public static bool isMobilePlatform => false;
        /// <summary>
        /// The program's base directory here, not the data folder of a Unity build.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// Under the program's own directory by default, whereas Unity uses a per-user folder that
        /// the platform chooses.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "SaveData");

        /// <summary>Ends the run: the scene's objects are destroyed (OnDestroy sent) and the preferences saved.</summary>
        public static void Quit() => Engine.Defer(() =>
        {
            foreach (var go in Engine.objects.Where(o => !Host.InPrefab(o)).ToArray()) Engine.DestroyNow(go);
            PlayerPrefs.Save();
            Engine.quit = true;
        });
    }

    /// <summary>Int, float and string values kept in a file under persistentDataPath; read back on the next run.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
            : new Dictionary<string, JsonElement>();

        private static void Put(string key, object value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        internal static void Reset() => values = null;
    }

    /// <summary>The log goes to Player.log under persistentDataPath, as a built game's does.</summary>
    public static class Debug
    {
        private static void Write(string level, object message)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), level + message + Environment.NewLine);
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }

    /// <summary>Adding the script adds the required component first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type requiredType;
        public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
    }
}
