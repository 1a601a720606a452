// Stand-in for the Unity engine (not Unity's code): time, input, screen, platform, saved
// preferences, the log and the Android bridge, as far as the scripts use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static KeyCode? pressed;
        internal static KeyCode? down;

        public static Vector3 mousePosition
        {
            // Always the origin in this stub, unlike Unity, which gives the pointer's current
            // position in screen pixels.
            get { return Vector3.zero; }
        }

        /// <summary>
        /// True for the one frame after the host pressed the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return down == key;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Width and height are fixed at 1080 by 1920 in this stub, whereas Unity reports the
            // real screen or window size.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Fixed at LinuxPlayer in this stub, while Unity reports the platform the game is
            // actually running on.
            get { return RuntimePlatform.LinuxPlayer; }
        }
    }

    /// <summary>
    /// Kept in a JSON file: the path in PLAYERPREFS_FILE, else playerprefs.json in the working
    /// directory. Read on first use and written at each Set.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _path;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
                    _values = new Dictionary<string, object>();
                    if (File.Exists(_path))
                    {
                        foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_path)))
                        {
                            _values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                        }
                    }
                }
                return _values;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var value) && value is string text ? text : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var value) && value is int number ? number : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(_path, JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllText(_path, JsonSerializer.Serialize(Values));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// There is no Java VM here: every call throws.
    /// </summary>
    public class AndroidJavaClass
    {
        private readonly string _className;

        public AndroidJavaClass(string className)
        {
            _className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException("No Java VM for " + _className + "." + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException("No Java VM for " + _className + "." + methodName);
        }
    }
}
