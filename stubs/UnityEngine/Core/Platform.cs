// Stand-in for Unity's Time, Application, Screen, Debug and their enums (the engine does not run here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.inFixed ? Engine.FixedStep : Engine.FrameTime;
        public static float unscaledDeltaTime => deltaTime;
        public static float fixedDeltaTime => Engine.FixedStep;
        public static float time => (float)Engine.time;
        public static float unscaledTime => (float)Engine.time;
        public static float timeSinceLevelLoad => (float)Engine.time;
        public static float realtimeSinceStartup => (float)Engine.time;
        public static float fixedTime => Engine.fixedSteps * Engine.FixedStep;
        public static int frameCount => Engine.frame;
        /// <summary>Stored only; frames always advance 1/30 s.</summary>
        public static float timeScale { get; set; } = 1f;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        /// <summary>GAME_DATA_DIR if set, else GameData next to the running assembly.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "GameData") : dir;
            }
        }
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Engine.Log?.Invoke("OpenURL " + url);
        public static void Quit()
        {
            Engine.Log?.Invoke("Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
            public LogType filterLogType { get; set; } = LogType.Log;
            public void Log(LogType type, object message)
            {
                if (!logEnabled || type > filterLogType && type != LogType.Exception) return;
                var prefix = type == LogType.Log ? "Debug" : type.ToString();
                Engine.Log?.Invoke($"{prefix}: {message}");
            }
        }
        public static ILogger unityLogger { get; } = new Logger();
        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => unityLogger.Log(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
