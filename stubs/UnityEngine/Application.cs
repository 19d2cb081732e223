// Stand-in for the Unity engine (UnityEngine.Application, Time, Debug, Screen, GL, RuntimePlatform): platform, paths, clock and log.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always LinuxPlayer in this stub, whatever the machine; Unity reports the platform it
            // is actually running on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string dataPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Application).Assembly.Location), "Assets"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "nikki-gabbi");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL through the Host; Unity's OpenURL asks the system to open it.
            Host.Write("OpenURL: " + url);
        }
    }

    public static class Time
    {
        internal static int s_FrameCount;
        internal static float s_DeltaTime;

        public static float timeScale = 1f;

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Write(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            Log(message);
        }
    }

    public static class Screen
    {
        public static int width
        {
            // A fixed 1280 by 720 in this stub; Unity's Screen gives the current window or display
            // size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    // Nothing is drawn: clearing the screen has no effect.
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
