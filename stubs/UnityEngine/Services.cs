// Stand-in for the Unity engine's services: Time, Input, Screen, Camera, Debug, Application, SystemInfo,
// PlayerPrefs (kept in a file), Resources (read from the output's Resources folder) and the script attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; internal set; }

        /// <summary>
        /// A fixed step: each frame the host runs advances the game clock by this much.
        /// </summary>
        public static float deltaTime => 0.02f;

        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    /// <summary>
    /// The host sets the pointer; the button-up state lasts for the frame that follows the release.
    /// </summary>
    public static class Input
    {
        private static bool held;
        private static bool released;

        /// <summary>
        /// Settable here, unlike Unity, where mousePosition is read-only; anyKey follows only the
        /// left mouse button, while Unity also counts keyboard keys.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => held;

        /// <summary>
        /// Any button other than 0 gives false in this stub, while Unity also reports the right (1)
        /// and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;

        public static void SetMouseButton(bool down)
        {
            released = held && !down;
            held = down;
        }

        internal static void EndFrame() => released = false;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable, with a fixed 540 by 960 default, unlike Unity, where width and height are
        /// read-only and give the real screen size.
        /// </summary>
        public static int width { get; set; } = 540;
        public static int height { get; set; } = 960;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Returns the first Camera found whatever its tag, while Unity returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>
        /// An orthographic view centred on the camera: the screen's height spans twice orthographicSize.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            var centre = transform.position;
            return new Vector3(
                centre.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                centre.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                centre.z + position.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("[Error] " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values here; Unity reports whether the game actually runs in the Editor and in
        /// play mode.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;

        /// <summary>
        /// The device the game runs on: Android unless the host sets another.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BadBump");

        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL " + url);
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        /// <summary>
        /// Always Desktop, even while platform says Android; Unity reports the real device type.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => RuntimeInformation.OSArchitecture.ToString();
    }

    /// <summary>
    /// Every key is kept as text in PlayerPrefs.json under Application.persistentDataPath, written on each set.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var text) ? text : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/PATH.json beside the program: a TextAsset holds its text, a ScriptableObject
        /// gets each field the JSON names. Null when there is no such file.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            string json = File.ReadAllText(file);
            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset(json) as T;
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                return null;
            }
            var asset = (T)Activator.CreateInstance(typeof(T));
            using (var document = JsonDocument.Parse(json))
            {
                foreach (var property in document.RootElement.EnumerateObject())
                {
                    var field = typeof(T).GetField(property.Name);
                    field?.SetValue(asset, property.Value.Deserialize(field.FieldType));
                }
            }
            return asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad,
        BeforeSceneLoad
    }

    /// <summary>
    /// Marks a static method the engine calls at start; here the host calls it itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
            this.loadType = loadType;
        }

        public RuntimeInitializeLoadType loadType { get; }
    }
}
