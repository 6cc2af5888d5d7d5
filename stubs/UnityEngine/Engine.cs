// Stand-in for the Unity engine: time, input, screen, maths, random numbers, saved values,
// resources and lights.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double fixedClock;
        internal static int frameCount;

        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale = 1f;

        /// <summary>
        /// Stand-in only: the host runs one frame that lasts the given seconds of real time.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            deltaTime = seconds * timeScale;
            now += deltaTime;
            fixedClock += deltaTime;
            frameCount++;
            GameObject.RunFrame();
            Input.keyDown = null;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static KeyCode? keyDown;

        /// <summary>
        /// Set by the host, in screen units from the bottom left.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Stand-in only: the key reads as pressed during the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            keyDown = key;
        }

        public static bool GetKeyDown(KeyCode key) => keyDown == key;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// The upper bound is left out.
        /// </summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    }

    /// <summary>
    /// Kept in memory for the life of the program.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => values[key] = value;

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// The art is missing: every texture is blank and named by the path it was loaded from.
    /// </summary>
    public class Texture : Object
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads NAME.txt and NAME.prefab from the Resources folder beside the program. A prefab
        /// file names the root and then each child as "Name: Component Component ...".
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(Texture))
            {
                return new Texture { name = path } as T;
            }
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset { name = path, text = File.ReadAllText(file + ".txt") } as T;
            }
            if (!File.Exists(file + ".prefab"))
            {
                return null;
            }
            GameObject root = null;
            foreach (string line in File.ReadAllLines(file + ".prefab").Where(l => l.Contains(':')))
            {
                string[] parts = line.Split(':');
                GameObject part = new GameObject(parts[0].Trim(), false, false);
                foreach (string component in parts[1].Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    part.AddComponent(System.AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(component) ?? a.GetType("UnityEngine." + component) ?? a.GetType("UnityEngine.UI." + component)).First(t => t != null));
                }
                part.transform.SetParent(root?.transform);
                root = root ?? part;
            }
            return typeof(T) == typeof(Transform) ? root.transform as T : root as T;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
