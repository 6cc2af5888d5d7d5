// Stand-in for the Unity engine: the UI graphics, the scene manager and the event system's namespace.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        /// <summary>
        /// Stand-in only: the name of the scene that was built last.
        /// </summary>
        public static string activeSceneName { get; private set; }

        /// <summary>
        /// Stand-in only: the host registers the code that builds each scene.
        /// </summary>
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            pending = name;
        }

        internal static void LoadPending()
        {
            string name = pending;
            pending = null;
            if (name == null)
            {
                return;
            }
            if (!builders.ContainsKey(name))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject gameObject in GameObject.scene.FindAll(g => !g.kept && g.transform.parent == null))
            {
                gameObject.Remove();
            }
            activeSceneName = name;
            builders[name]();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger
    {
    }
}
