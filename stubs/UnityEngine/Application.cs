// Stand-in for the Unity engine's Application, QualitySettings and PlayerPrefs (UnityEngine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_dataPath;

        public static event Action quitting;

        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dir))
                    {
                        dir = Path.Combine(Path.GetTempPath(), "game-data");
                    }
                    Directory.CreateDirectory(dir);
                    s_dataPath = Path.GetFullPath(dir);
                }
                return s_dataPath;
            }
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.Quit();
            Action handler = quitting;
            // When a quitting handler is attached, the process is not ended here, while Unity
            // raises quitting and then closes the player.
            if (handler != null)
            {
                handler();
            }
            else
            {
                Environment.Exit(0);
            }
        }
    }

    public static class QualitySettings
    {
        private static int s_level = 2;

        public static int vSyncCount { get; set; } = 1;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_level = index;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                s_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

        /// <summary>
        /// Every SetInt rewrites the file straight away, while Unity's PlayerPrefs writes to disk
        /// on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> p in Values)
            {
                lines.Add(Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value));
            }
            File.WriteAllLines(FilePath, lines);
        }
    }
}
