// Stands in for the engine's device and platform API: Application, Screen, SystemInfo, Input, Debug, PlayerPrefs, JsonUtility, Resources and art assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static Application()
        {
            Engine.Resetting += () => internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static int targetFrameRate { get; set; } = -1;
        public static string identifier { get; set; } = "com.example.arena";

        // The host changes this to take the device off the network.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // There is no browser: the address is printed.
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Both sizes are fixed in this stub, unlike Unity, where they report the actual screen or
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string in this stub, unlike Unity, which describes the running device's system.
        /// </summary>
        public static string operatingSystem => "Android OS 10 / API-29 (stand-in)";
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly int[] downFrame = { -1, -1, -1 };

        static Input()
        {
            Engine.Resetting += () =>
            {
                mousePosition = Vector3.zero;
                for (int i = 0; i < held.Length; i++)
                {
                    held[i] = false;
                    downFrame[i] = -1;
                }
            };
        }

        public static Vector3 mousePosition { get; private set; }

        // Stand-in API: the host moves the pointer and presses or releases a button between frames. A press is
        // reported until the end of the next frame, so one made and undone between two frames still counts.
        public static void SetMouse(Vector3 position, bool pressed, int button = 0)
        {
            mousePosition = position;
            if (pressed != held[button])
            {
                held[button] = pressed;
                if (pressed)
                {
                    downFrame[button] = Time.frameCount + 1;
                }
            }
        }

        public static bool GetMouseButtonDown(int button) => Time.frameCount <= downFrame[button];
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f)
        {
        }
    }

    // Kept in a file in Folder, read at every call so a later run sees what an earlier one saved.
    public static class PlayerPrefs
    {
        // Stand-in API: where the file lives. Tests point this at a folder of their own.
        public static string Folder { get; set; } = Environment.GetEnvironmentVariable("PREFS_DIR") is string dir && dir.Length > 0
            ? dir
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EngineStandIn", "PlayerPrefs");

        static string FilePath => Path.Combine(Folder, "PlayerPrefs.json");

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Folder);
            // The file is written on every set, unlike Unity, which keeps changes in memory until
            // Save or a clean exit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    // Fields are serialized as the engine does: public and [SerializeField] ones, not [NonSerialized] ones, no properties.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                MemberInfo member = info.Properties[i].AttributeProvider as MemberInfo;
                if (!(member is FieldInfo) || member.IsDefined(typeof(NonSerializedAttribute)))
                {
                    info.Properties.RemoveAt(i);
                }
            }
            foreach (FieldInfo field in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.IsDefined(typeof(SerializeField)) && !field.IsDefined(typeof(NonSerializedAttribute)))
                {
                    JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = field.GetValue;
                    property.Set = field.SetValue;
                    info.Properties.Add(property);
                }
            }
        }

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes" };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Data files under Resources/ beside the build come back as a TextAsset; art is a blank placeholder named after the path.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (typeof(TextAsset).IsAssignableFrom(systemTypeInstance))
            {
                foreach (string extension in textExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    }
                }
                return null;
            }
            // Any other type gives a new blank object even when no such asset exists, unlike
            // Unity, which returns null for a missing path.
            Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance);
            placeholder.name = path;
            return placeholder;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(bytes), true))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
