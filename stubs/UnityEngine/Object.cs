// Stand-in for the Unity engine: the base objects, behaviours and their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool alive => !destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.alive, bNull = b is null || !b.alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject.pendingDestroy.Add(Owner(obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Owner(target).kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, null, position, rotation);

        static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject copy = Owner(original).Clone(parent, true);
            copy.name = Owner(original).name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            copy.Awaken();
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }

        static GameObject Owner(Object target) => target as GameObject ?? ((Component)target).gameObject;

        /// <summary>
        /// A shallow field copy: fields that point into the original hierarchy still point there
        /// after Instantiate, while Unity redirects such references to the copies.
        /// </summary>
        internal Object Copy() => (Object)MemberwiseClone();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool alive => !(gameObject is null) && gameObject.alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal double resumeAt;
            internal int frame;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Step(new Routine { owner = this, body = routine });
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return;
            }
            // A wait counts scaled time; anything else resumes on the next frame.
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.resumeAt = Time.now + (wait == null ? 0 : wait.seconds);
            routine.frame = Time.frameCount + 1;
            routines.Add(routine);
        }

        /// <summary>
        /// Resumes the coroutines that are due, after Update; those of destroyed objects are dropped.
        /// </summary>
        internal static void RunCoroutines()
        {
            // Coroutines of a live but inactive object keep running here, while Unity stops them
            // when the object is deactivated.
            List<Routine> due = routines.FindAll(r => r.owner == null || (r.frame <= Time.frameCount && r.resumeAt <= Time.now + 1e-9));
            routines.RemoveAll(due.Contains);
            foreach (Routine routine in due)
            {
                if (routine.owner != null)
                {
                    Step(routine);
                }
            }
        }

        /// <summary>
        /// Calls a message such as Awake or Update when the script declares it.
        /// </summary>
        internal void Send(string message)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[(GetType(), message)] = method;
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class UnityException : Exception
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Stand-in only: set by Quit, read by the host.
        /// </summary>
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }
}
