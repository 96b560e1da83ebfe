// Stand-in for UnityEngine's Time, Debug, Application, PlayerPrefs and Resources (Unity engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Read-only and fixed here, while in Unity 0.02 is only the default and scripts can set
        /// it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Draws nothing here, and neither does DrawRay below, unlike Unity, which shows the line
        /// in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always true here, while Unity reports whether the player actually has focus.
        /// </summary>
        public static bool isFocused => true;

        // The host ends when this is raised.
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    /// <summary>
    /// Kept in a file of "key&lt;tab&gt;value" lines; the setting PLAYERPREFS_FILE names the file.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "boat-battle", "playerprefs.txt");

        public static string Path
        {
            set
            {
                path = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                        {
                            values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Rewrites the file on every set, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, string value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static string GetString(string key)
        {
            return Values().TryGetValue(key, out string value) ? value : "";
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }
    }

    public static class Resources
    {
        // Inactive objects too, unlike GameObject.Find.
        public static T[] FindObjectsOfTypeAll<T>()
        {
            // Unlike Unity's version, this searches only components and never returns assets.
            return Engine.Live.SelectMany(go => go.components).Where(c => c).OfType<T>().ToArray();
        }
    }
}
