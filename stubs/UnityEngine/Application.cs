// Stand-in for the Unity engine's Application and Debug: platform, data folder, frame rate, URLs and logging into EngineHost.Log.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>Platforms (Unity's values).</summary>
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    /// <summary>The running application.</summary>
    public static class Application
    {
        private static int s_TargetFrameRate = -1;

        /// <summary>The machine's platform (LinuxPlayer on Linux).</summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>Env UNITY_PERSISTENT_DATA_PATH, else &lt;temp&gt;/game-persistent; the folder is created.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Frames per second of EngineHost.Frame (30 when &lt;= 0).</summary>
        public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }

        public static void OpenURL(string url) { EngineHost.AddLog("[OpenURL] " + url); }
        public static void Quit() { EngineHost.AddLog("[Quit]"); }

        internal static void ResetAll() { s_TargetFrameRate = -1; }
    }

    /// <summary>Logging: lines go to EngineHost.Log, and to stderr when env UNITY_LOG is set.</summary>
    public static class Debug
    {
        public static void Log(object message) { EngineHost.AddLog("[Log] " + message); }
        public static void LogWarning(object message) { EngineHost.AddLog("[Warning] " + message); }
        public static void LogError(object message) { EngineHost.AddLog("[Error] " + message); }

        /// <summary>Logs an exception (as the engine does for one thrown by a script) and keeps it in EngineHost.Exceptions.</summary>
        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            EngineHost.AddLog("[Exception] " + exception);
        }
    }
}
