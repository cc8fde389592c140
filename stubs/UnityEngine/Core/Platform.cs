// Stand-in for Unity's Time, Application, Screen, Debug and their enums (the engine does not run here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.inFixed ? Engine.FixedStep : Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FixedStep;
        /// <summary>
        /// Counts frames at 1/30 s each rather than real time, and ignores FixedUpdate, where Unity
        /// returns Time.fixedTime.
        /// </summary>
        public static float time => (float)Engine.time;
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;
        /// <summary>GAME_DATA_DIR if set, else GameData next to the running assembly.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "GameData") : dir;
            }
        }
        /// <summary>Stored only; frames always advance 1/30 s.</summary>
        public static int targetFrameRate { get; set; }
        public static void OpenURL(string url) => Engine.Log("OpenURL " + url);
        /// <summary>
        /// Unlike Unity, this sends no OnApplicationQuit and saves no PlayerPrefs; only Engine.Quit
        /// does those.
        /// </summary>
        public static void Quit()
        {
            Engine.Log("Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        /// <summary>Stored only.</summary>
        public static int sleepTimeout { get; set; }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }
        public static ILogger unityLogger { get; } = new Logger();
        public static void Log(object message) => Write("Debug", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled) Engine.Log($"{prefix}: {message}");
        }
    }
}
