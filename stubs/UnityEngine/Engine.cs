// Stand-in for the Unity engine: the static services (Debug, Time, Application, Screen, SystemInfo,
// PlayerPrefs kept in a file, Resources read from the Resources folder), the attributes and the
// yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WSAPlayerARM = 20
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    /// <summary>
    /// Log output: messages go to standard error, so standard output stays the host's screen, and to
    /// Application.logMessageReceivedThreaded.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message + "", "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message + "", "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message + "", "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception.ToString(), exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(string prefix, string message, string stackTrace, LogType type)
        {
            Console.Error.WriteLine(prefix + message);
            Application.LogMessageReceived(message, stackTrace, type);
        }
    }

    /// <summary>
    /// Game time, advanced by the player loop one frame at a time.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here, while Unity's default is the same value but scripts
        /// can set it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        internal static void Advance(float delta)
        {
            deltaTime = delta;
            time += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Each message written through Debug, on the thread that wrote it.</summary>
        public static event LogCallback logMessageReceivedThreaded;

        internal static void LogMessageReceived(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        /// <summary>
        /// A fixed value: Unity reports the platform actually running, while this always says
        /// LinuxPlayer, whatever machine the program runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always true here; in Unity it is false for code run in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder the game keeps its files in: beside the preferences file.</summary>
        public static string persistentDataPath => System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(PlayerPrefs.path));

        /// <summary>The URLs opened, latest last: there is no browser here.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            PlayerLoop.Quit();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 screen, whatever the display, where Unity reports the real size in
        /// pixels; Camera's screen and world mapping uses these numbers.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int processorCount => Environment.ProcessorCount;
    }

    /// <summary>
    /// Preferences kept in a JSON file (path), written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string _path;
        private static Dictionary<string, JsonElement> _values;

        /// <summary>The file; by default in the user's local application data.</summary>
        public static string path
        {
            get { return _path ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn", "PlayerPrefs.json"); }
            set { _path = value; _values = null; }
        }

        private static Dictionary<string, JsonElement> values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
                return _values;
            }
        }

        /// <summary>
        /// Every Set rewrites the whole file at once, as does a DeleteKey that removes a key; Unity
        /// keeps changes in memory and writes them on PlayerPrefs.Save or on quitting.
        /// </summary>
        private static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
                File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
    }

    /// <summary>
    /// Assets under the Resources folder beside the program. Texts are files; a prefab is a line of
    /// Prefabs/prefabs.txt; a sprite sheet is a list of names (path.txt); other art is blank.
    /// </summary>
    public static class Resources
    {
        public static string root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset))
            {
                string file = FindFile(path);
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
            }
            if (systemTypeInstance == typeof(GameObject))
                return Prefabs.Load(path);
            // Any other type gives a new blank asset named after the path's last part, even when
            // no such asset exists, whereas Unity gives null for a missing asset.
            var asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = System.IO.Path.GetFileName(path);
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = FindFile(path);
            if (file == null)
                return new T[0];
            return File.ReadAllLines(file).Where(line => line.Trim().Length > 0).Select(line =>
            {
                var asset = (T)Activator.CreateInstance(typeof(T), true);
                asset.name = line.Trim();
                return asset;
            }).ToArray();
        }

        private static string FindFile(string path)
        {
            string full = System.IO.Path.Combine(root, path);
            string directory = System.IO.Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
                return null;
            string fileName = System.IO.Path.GetFileName(full);
            return Directory.GetFiles(directory).FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == fileName);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    /// <summary>Blank art: a sprite has a name and a size, and nothing is drawn.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
        public Rect textureRect => rect;

        /// <summary>
        /// The pivot is ignored and the texture's pixels are never read; only the rect and the
        /// texture's name are kept, unlike Unity, which builds the sprite from the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class Texture2D : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }
}
