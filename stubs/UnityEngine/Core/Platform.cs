// Stand-in for Unity's Time, Application, Screen, Debug and their enums (the engine does not run here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        [System.Obsolete("ZZUSE")] public static float deltaTime => Engine.inFixed ? Engine.FixedStep : Engine.FrameTime;
        [System.Obsolete("ZZUSE")] public static float fixedDeltaTime => Engine.FixedStep;
        [System.Obsolete("ZZUSE")] public static float time => (float)Engine.time;
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        [System.Obsolete("ZZUSE")] public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        [System.Obsolete("ZZUSE")] public static bool isMobilePlatform => false;
        /// <summary>GAME_DATA_DIR if set, else GameData next to the running assembly.</summary>
        [System.Obsolete("ZZUSE")] public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "GameData") : dir;
            }
        }
        /// <summary>Stored only; frames always advance 1/30 s.</summary>
        [System.Obsolete("ZZUSE")] public static int targetFrameRate { get; set; }
        [System.Obsolete("ZZUSE")] public static void OpenURL(string url) => Engine.Log("OpenURL " + url);
        [System.Obsolete("ZZUSE")] public static void Quit()
        {
            Engine.Log("Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        [System.Obsolete("ZZUSE")] public static int width => 1920;
        [System.Obsolete("ZZUSE")] public static int height => 1080;
        /// <summary>Stored only.</summary>
        [System.Obsolete("ZZUSE")] public static int sleepTimeout { get; set; }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            [System.Obsolete("ZZUSE")] public bool logEnabled { get; set; } = true;
        }
        [System.Obsolete("ZZUSE")] public static ILogger unityLogger { get; } = new Logger();
        [System.Obsolete("ZZUSE")] public static void Log(object message) => Write("Debug", message);
        [System.Obsolete("ZZUSE")] public static void LogWarning(object message) => Write("Warning", message);
        [System.Obsolete("ZZUSE")] public static void LogError(object message) => Write("Error", message);
        static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled) Engine.Log($"{prefix}: {message}");
        }
    }
}
