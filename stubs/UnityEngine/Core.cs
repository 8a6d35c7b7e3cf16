// Stand-in for the Unity engine's value types and static services (no Unity here): vectors, time,
// input, GUI, application, PlayerPrefs kept in a file, the log, and the Android bridge of a device
// without the game's plugin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
        public override string ToString() { return "(" + x + ", " + y + ", " + width + "x" + height + ")"; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
        /// <summary>
        /// Never returns max in this stub, unlike Unity's float Range, which can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 640 by 1136 in this stub, unlike Unity, which reports the device's actual
        /// resolution.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    /// <summary>
    /// Time advances by exactly 1/30 s per Engine frame in this stub, not with real elapsed time as
    /// in Unity.
    /// </summary>
    public static class Time
    {
        // Game seconds since the engine began.
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only button 0 ever reports a press here; Unity also reports buttons 1 and 2.
    /// </summary>
    public static class Input
    {
        // True in the frame of a touch of the screen.
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.tapFrame == Engine.frameCount; }
    }

    public static class GUI
    {
        // True when the host clicked inside the button's rect for this frame's OnGUI.
        public static bool Button(Rect position, string text)
        {
            Engine.guiButtons.Add(new KeyValuePair<Rect, string>(position, text));
            if (Engine.guiClick == null || !position.Contains(Engine.guiClick.Value)) return false;
            Engine.guiClick = null;
            return true;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        // Both take effect at the end of the frame.
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        /// <summary>
        /// Returns nothing here, unlike Unity's LoadLevelAsync, which returns an AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) { Engine.LoadLevel(name); }

        // The device would open the address: the screen shows it.
        public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values = path != null && File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteAll() { values.Clear(); Save(); }

        /// <summary>
        /// Every Set and DeleteAll writes the file at once here; Unity writes PlayerPrefs to disk
        /// on Save or on quitting.
        /// </summary>
        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    // The device log.
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    // The Android bridge of a device without the game's Java plugin: each call is shown, a string
    // answers null, an object answers a stand-in object.
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (!(this is AndroidJavaClass)) Show("new " + className, args);
        }

        void Show(string call, object[] args)
        {
            Console.WriteLine("device: " + call + "(" + string.Join(", ", args) + ")");
        }

        /// <summary>
        /// No Java runs here: any type but AndroidJavaObject gives default, and AndroidJavaObject
        /// gives a new AndroidJavaClass, so getSystemService is never null, unlike on a device.
        /// </summary>
        T Answer<T>(string member)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaClass(className + "." + member) : default(T);
        }

        public override string ToString() { return className; }

        public void Call(string methodName, params object[] args) { Show(className + "." + methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            Show(className + "." + methodName, args);
            return Answer<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Show(className + "." + fieldName, new object[0]);
            return Answer<T>(fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
