// Stand-in for Unity's Application: the data and save paths (set by the host; by default under the
// working directory), the player's state, log events, and Quit (which the host's loop watches
// through EngineLoop.QuitRequested).
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans,
        Arabic,
        Basque,
        Belarusian,
        Bulgarian,
        Catalan,
        Chinese,
        Czech,
        Danish,
        Dutch,
        English,
        Estonian,
        Faroese,
        Finnish,
        French,
        German,
        Greek,
        Hebrew,
        Hungarian = 18,
        Icelandic,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Latvian,
        Lithuanian,
        Norwegian,
        Polish,
        Portuguese,
        Romanian,
        Russian,
        SerboCroatian,
        Slovak,
        Slovenian,
        Spanish,
        Swedish,
        Thai,
        Turkish,
        Ukrainian,
        Vietnamese,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_DataPath;
        static string s_StreamingAssetsPath;
        static string s_PersistentDataPath;

        public static event LogCallback logMessageReceived;

        public static string dataPath
        {
            get { return s_DataPath ?? Directory.GetCurrentDirectory(); }
            set { s_DataPath = value; }
        }

        public static string streamingAssetsPath
        {
            get { return s_StreamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets"); }
            set { s_StreamingAssetsPath = value; }
        }

        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? Path.Combine(dataPath, "Save"); }
            set { s_PersistentDataPath = value; }
        }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always true here, whereas Unity reports false while the player window lacks focus.
        /// </summary>
        public static bool isFocused { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Settable and English by default, whereas Unity reads it from the operating system and
        /// gives it no setter.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        internal static void RaiseLog(string condition, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, Environment.StackTrace, type);
            }
        }

        public static void Quit()
        {
            EngineLoop.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }
    }
}
