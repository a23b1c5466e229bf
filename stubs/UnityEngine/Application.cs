// Stand-in for UnityEngine.Application: the player's paths, platform and log events; Quit ends the host's run.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        /// <summary>Set by Quit; the host ends its run when it sees it.</summary>
        public static bool quitRequested;

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>A folder of the machine's temp area, or the one UNITY_PERSISTENT_DATA_PATH names.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-player-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string identifier { get; set; } = "com.example.slotcasino";
        /// <summary>Nothing is opened: the address is printed.</summary>
        public static void OpenURL(string url) { Console.WriteLine("[application] open " + url); }
        public static void Quit() { quitRequested = true; Console.WriteLine("[application] quit"); }

        internal static void Logged(string text, string stack, LogType type)
        {
            logMessageReceived?.Invoke(text, stack, type);
            logMessageReceivedThreaded?.Invoke(text, stack, type);
        }
    }
}
