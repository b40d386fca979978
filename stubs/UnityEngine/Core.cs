// Stand-in for the Unity engine: Time, Random, Debug, Application, PlayerPrefs, Screen, Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    // The clock the player loop advances (not the wall clock).
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { frameCount++; deltaTime = dt; time += dt; }
        internal static void Reset() { time = deltaTime = 0; frameCount = 0; }
    }

    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        public static void InitState(int seed) => s_Rng = new System.Random(seed);
        public static float value => (float)s_Rng.NextDouble();
        public static float Range(float min, float max) => min + value * (max - min);
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
    }

    // The engine's log goes to the console.
    public static class Debug
    {
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("[Error] " + message);
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        static string s_DataPath;
        static RuntimePlatform? s_Platform;
        static readonly List<string> s_OpenedURLs = new List<string>();

        // The real machine's platform, unless a host or test has set one (until EngineHost.Shutdown).
        public static RuntimePlatform platform
        {
            get => s_Platform ?? (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
                : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer);
            set => s_Platform = value;
        }
        public static string bundleIdentifier { get; set; } = "com.mimenia.game";

        // Settable by the host; by default a folder under the temp dir.
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(s_DataPath ??= Path.Combine(Path.GetTempPath(), "unity-standin")).FullName;
            set { s_DataPath = value; PlayerPrefs.Reset(); }
        }

        // Every address passed to OpenURL, in order; nothing is opened.
        public static IReadOnlyList<string> openedURLs => s_OpenedURLs;
        public static void OpenURL(string url) { s_OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }

        internal static void Reset() { s_OpenedURLs.Clear(); s_Platform = null; }
    }

    // Values live in PlayerPrefs.json under Application.persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values => s_Values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        public static void SetInt(string key, int value) { Values[key] = (long)value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        internal static void Reset() => s_Values = null;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    // No device: the pointer is where the host's last EngineHost.Click/Drag put it. A touch on the world holds
    // button 0 from the frame it goes down to the frame it comes up.
    public static class Input
    {
        internal static int s_DownFrame = -1;
        internal static bool s_Held;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == s_DownFrame;
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        internal static void Reset() { s_DownFrame = -1; s_Held = false; }
    }
}
