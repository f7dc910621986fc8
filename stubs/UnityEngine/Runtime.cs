// Engine stand-in: Time, Input, Screen, Application, Debug, PlayerPrefs (kept in a plain
// file), Resources, Camera and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
        public static float deltaTime => Engine.deltaTime;
    }

    public enum KeyCode
    {
        None = 0, Space = 32, Escape = 27,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    /// <summary>The pointer and keys, set by the host (the player) from a person's commands.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);

        internal static void EndFrame() => down.Clear();

        internal static void Reset()
        {
            down.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, whereas Unity reports the real screen or window size in pixels.
        /// Camera's aspect and its point conversions depend on these values.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40 }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>Follows the machine's language setting; English unless it is Chinese.</summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.ChineseSimplified : SystemLanguage.English;

        /// <summary>
        /// Always Android here, whereas Unity reports the platform the game actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Log("[error] " + message);

        public static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
            Engine.Log($"[exception] {e.GetType().Name}: {e.Message} {where}");
        }
    }

    /// <summary>
    /// Saved values by key, kept in a plain text file between runs (one "type key value" line
    /// each). With no file set they live in memory only.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        public static string FilePath => path;

        /// <summary>Reads the save file (or starts empty) and keeps writing to it.</summary>
        public static void Open(string file)
        {
            values.Clear();
            path = file;
            if (file == null || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), v = parts[2];
                values[key] = parts[0] switch
                {
                    "int" => int.Parse(v, CultureInfo.InvariantCulture),
                    "float" => float.Parse(v, CultureInfo.InvariantCulture),
                    _ => (object)Unescape(v),
                };
            }
        }

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value switch
            {
                int i => $"int\t{Escape(p.Key)}\t{i.ToString(CultureInfo.InvariantCulture)}",
                float f => $"float\t{Escape(p.Key)}\t{f.ToString("R", CultureInfo.InvariantCulture)}",
                _ => $"string\t{Escape(p.Key)}\t{Escape((string)p.Value)}",
            }));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path);
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    /// <summary>An orthographic camera; the screen is 1080x1920 pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Uses only the camera's position and orthographicSize. Unlike Unity, the camera's
        /// rotation and viewport rect are not applied here, and the same holds for
        /// WorldToScreenPoint.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
                ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects go (but DontDestroyOnLoad ones) and the named scene loads.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
