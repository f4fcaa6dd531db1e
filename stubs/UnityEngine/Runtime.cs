// Stand-in for UnityEngine's Time, Debug, Application, PlayerPrefs, Screen, SystemInfo and Random (plain headless engine; not Unity's code).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
        /// <summary>
        /// Every frame advances by exactly FrameSeconds, and realtimeSinceStartup does too. In
        /// Unity, frame length and realtimeSinceStartup follow the wall clock.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            unscaledTime += FrameSeconds;
            realtimeSinceStartup += FrameSeconds;
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        static void Write(string tag, string msg) => Console.Error.WriteLine("[" + tag + "] " + msg);
        public static void Log(object message) => Write("log", Str(message));
        public static void LogWarning(object message) => Write("warning", Str(message));
        public static void LogError(object message) => Write("error", Str(message));
        /// <summary>
        /// The context object is dropped here. Unity uses it to link the message to that object.
        /// </summary>
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write("exception", exception?.ToString());
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, English = 10,
        Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("save");
        public static bool isPlaying { get; internal set; }
        public static bool isFocused { get; internal set; } = true;
        /// <summary>
        /// Here the language is settable and has a fixed default. Unity's property is read-only and
        /// comes from the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Chinese;
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static void Quit() { Debug.Log("Application.Quit"); EngineHost.Quit = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null && loadedFrom == FilePath) return data;
                loadedFrom = FilePath;
                data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>() : new Dictionary<string, object>();
                return data;
            }
        }
        /// <summary>
        /// Every set rewrites the whole file at once. Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object v) { Data[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "headless-device-0001";
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static float value => (float)rng.NextDouble();
        /// <summary>
        /// Stays below max, apart from float rounding, because NextDouble is below 1. Unity's float
        /// Range can return max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
