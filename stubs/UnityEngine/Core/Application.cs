// Part of the stand-in for the Unity engine (UnityEngine.Application, RuntimePlatform): scene loads, platform, data folder, quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public sealed class Application
    {
        internal static string s_loadedLevelName = "";

        // The game ships for phones.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string loadedLevelName { get { return s_loadedLevelName; } }

        /// <summary>
        /// UNITY_PERSISTENT_DATA_PATH when set, else LocalApplicationData/GARVETEC; created on use.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(baseDir)) baseDir = Path.GetTempPath();
                    path = Path.Combine(baseDir, "GARVETEC");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Takes effect at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        // Done at the end of the frame, when the load has run.
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.RequestLoad(levelName);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
