// Stand-in for the Unity engine (not served by any registry): Time, Input as the host sets it for
// each frame, Debug, PlayerPrefs kept in a file, scene loading, and the editor attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;

        /// <summary>The host's step times timeScale.</summary>
        public static float deltaTime { get; internal set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0, value);
        }
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape
    }

    /// <summary>The host sets the mouse and keys before each frame; down and up hold for that frame only.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], before = new bool[3], last = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(int button, bool down) => held[button] = down;
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        public static bool GetMouseButton(int button) => last[button];
        public static bool GetMouseButtonDown(int button) => last[button] && !before[button];
        public static bool GetMouseButtonUp(int button) => !last[button] && before[button];
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame()
        {
            Array.Copy(last, before, 3);
            Array.Copy(held, last, 3);
        }

        internal static void Clear()
        {
            Array.Clear(held);
            Array.Clear(before);
            Array.Clear(last);
            keys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        /// <summary>False unless a caller sets it, as in a release build.</summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }

    /// <summary>Integer values kept in memory and written to a file on Save.</summary>
    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        /// <summary>The file that Save writes; setting it reads the values kept there.</summary>
        public static string path
        {
            get => file;
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public class AsyncOperation
    {
        /// <summary>0 while the scene loads, 1 when it is loaded.</summary>
        public float progress { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class Texture : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host registers each scene's builder under the name the scripts load.</summary>
        public static void AddScene(string name, Action build) => Engine.scenes[name] = build;

        /// <summary>At the end of the frame every object not kept by DontDestroyOnLoad goes and the scene is built.</summary>
        public static void LoadScene(string name) => Engine.LoadScene(name, null);

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var operation = new AsyncOperation();
            Engine.LoadScene(name, operation);
            return operation;
        }
    }
}
