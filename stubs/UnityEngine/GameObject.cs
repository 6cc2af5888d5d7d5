// Stand-in for the Unity engine: game objects, their components and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        // Objects of the loaded scenes; prefab templates stay out of it.
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        bool activeSelf = true;
        bool inScene;
        internal bool kept;
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) : this(name, true, components.Contains(typeof(RectTransform)))
        {
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool inScene, bool rect)
        {
            this.name = name;
            this.inScene = inScene;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene)
            {
                scene.Add(this);
            }
        }

        public bool activeInHierarchy => activeSelf && alive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity.
            activeSelf = value;
        }

        /// <summary>
        /// A name containing slashes is matched whole here, while Unity reads it as a hierarchy
        /// path.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // Awake is sent even when the object is inactive. Unity waits until the object is
            // first activated.
            if (inScene)
            {
                (component as MonoBehaviour)?.Send("Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Copies this object, its components' fields and its children, without waking them.
        /// </summary>
        internal GameObject Clone(Transform parent, bool inScene)
        {
            GameObject copy = new GameObject(name, inScene, transform is RectTransform) { tag = tag, activeSelf = activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Clone(copy.transform, inScene);
            }
            return copy;
        }

        internal void Awaken()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
            {
                behaviour.Send("Awake");
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Awaken();
            }
        }

        internal void Remove()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            scene.Remove(this);
            while (transform.childCount > 0)
            {
                transform.GetChild(0).gameObject.Remove();
            }
            transform.SetParent(null);
        }

        /// <summary>
        /// One frame: Start, FixedUpdate steps, Update, coroutines, then the scene load and the
        /// destroys that were asked for.
        /// </summary>
        internal static void RunFrame()
        {
            List<MonoBehaviour> behaviours = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            while (Time.fixedClock >= Time.fixedDeltaTime - 1e-6)
            {
                Time.fixedClock -= Time.fixedDeltaTime;
                Send(behaviours, "FixedUpdate");
            }
            Send(behaviours, "Update");
            MonoBehaviour.RunCoroutines();
            SceneManagement.SceneManager.LoadPending();
            foreach (GameObject gameObject in pendingDestroy.ToList())
            {
                gameObject.Remove();
            }
            pendingDestroy.Clear();
        }

        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started))
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send(message);
                }
            }
        }
    }
}
