// Stand-in for UnityEngine.Application: the data folder, the system language, the log event, and quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese,
        ChineseSimplified,
        ChineseTraditional,
        English,
        Korean,
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Application
    {
        static string dataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>The save folder: GAME_DATA_PATH if set, else a fresh folder under the temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            // Unity's property is read-only; here setting it changes the folder and reloads
            // PlayerPrefs.
            set
            {
                dataPath = value;
                Directory.CreateDirectory(dataPath);
                PlayerPrefs.Reload();
            }
        }

        /// <summary>
        /// Fixed to English unless code sets it; Unity reports the device language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static bool isQuitRequested { get; private set; }

        public static void Quit() { isQuitRequested = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
