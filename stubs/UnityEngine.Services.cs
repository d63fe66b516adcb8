// Plain stand-in for the Unity engine: time, application, screen, device, log, input, saved
// preferences, resources and the sign-in and leaderboard service (Social).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = value; }
        }

        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    public enum SystemLanguage
    {
        ChineseSimplified,
        ChineseTraditional,
        English,
        Korean
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// A fixed identifier, while Unity returns the bundle identifier set in the player
        /// settings.
        /// </summary>
        public static string identifier { get { return "com.example.bricks"; } }

        /// <summary>
        /// Follows the machine's UI culture.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string culture = CultureInfo.CurrentUICulture.Name;
                if (culture == "zh-CN" || culture.StartsWith("zh-Hans"))
                {
                    return SystemLanguage.ChineseSimplified;
                }
                if (culture == "zh-TW" || culture.StartsWith("zh-Hant"))
                {
                    return SystemLanguage.ChineseTraditional;
                }
                // Any other culture comes back as English, while Unity's enum has many more
                // languages and reports them as themselves.
                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko")
                {
                    return SystemLanguage.Korean;
                }
                return SystemLanguage.English;
            }
        }

        public static void OpenURL(string url)
        {
            // The URL is only recorded and printed; Unity hands it to the system, which opens a
            // browser or other app.
            Engine.openedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only raises the flag and prints; Unity closes the running player instead.
            Engine.quitRequested = true;
            Console.WriteLine("Application.Quit");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable fields, while Unity's Screen.width and height are read-only properties
        /// that follow the real window or display size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Stable for this machine: a hash of its name.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    /// <summary>
    /// In memory; with a file named through Engine.UsePrefsFile, loaded from it and written after
    /// each change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        private static void Set(string key, object value)
        {
            object old;
            if (values.TryGetValue(key, out old) && old.Equals(value))
            {
                return;
            }
            values[key] = value;
            Save();
        }

        /// <summary>
        /// One line a key: key, type (i, f or s) and value, separated by tabs.
        /// </summary>
        private static void Save()
        {
            if (file == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                text.Append(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture) + "\n");
            }
            File.WriteAllText(file, text.ToString());
        }

        internal static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split('\t');
                if (parts.Length < 3)
                {
                    continue;
                }
                if (parts[1] == "i")
                {
                    values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                else if (parts[1] == "f")
                {
                    values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                else
                {
                    values[parts[0]] = parts[2];
                }
            }
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/name.* from the program's folder; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Only TextAsset loads here and every other type gives null, while Unity also loads
            // sprites, prefabs, audio and other assets from Resources.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(folder))
            {
                return null;
            }
            string[] files = Directory.GetFiles(folder, path + ".*");
            if (files.Length == 0)
            {
                return null;
            }
            return new TextAsset(File.ReadAllText(files[0])) as T;
        }
    }

    public class LocalUser
    {
        public bool authenticated;

        /// <summary>
        /// Signs in at once and answers true.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("Social: local user signed in");
            callback(true);
        }
    }

    /// <summary>
    /// The sign-in and leaderboard service: every call answers true and is kept in the lists.
    /// </summary>
    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
        public static List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
        public static List<KeyValuePair<string, double>> reportedProgress = new List<KeyValuePair<string, double>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reportedScores.Add(new KeyValuePair<string, long>(board, score));
            Console.WriteLine("Social: score " + score + " reported to " + board);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
            Console.WriteLine("Social: achievement " + achievementID + " at " + progress.ToString(CultureInfo.InvariantCulture));
            callback(true);
        }
    }
}
