// Stand-in for the Unity engine: objects, components and their lifecycle, run by Host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Takes the GameObject and its children out of the world at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.objects.RemoveAll(o => o.IsUnder((GameObject)obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Calls a message method, public or private, when the script has one, as SendMessage does.
        /// </summary>
        internal void Send(string method, params object[] args)
        {
            var found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found != null) {
                try {
                    found.Invoke(this, args);
                } catch (TargetInvocationException e) {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException);
                }
            }
        }

        /// <summary>
        /// Runs the routine to its first yield now; Host.Frame steps it once a frame after the Updates.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            if (routine.MoveNext()) {
                Host.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.coroutines.Remove(routine);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Activating wakes the scripts of this object and its children that now first stand in an
        /// active hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            foreach (var o in Host.objects.Where(o => o.IsUnder(this)).ToList()) {
                o.Wake();
            }
        }

        void Wake()
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) {
                if (activeInHierarchy && !script.awoken) {
                    script.awoken = true;
                    script.Send("Awake");
                }
            }
        }

        internal void Send(string method, params object[] args)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) {
                script.Send(method, args);
            }
        }

        internal bool IsUnder(GameObject root)
        {
            return this == root || (transform.parent != null && transform.parent.gameObject.IsUnder(root));
        }
    }

    /// <summary>
    /// Holds a position relative to its parent; parents move their children but do not turn them.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;

        public Transform parent { get; private set; }

        /// <summary>
        /// The unit direction of the last LookAt.
        /// </summary>
        public Vector3 forward { get; private set; } = new Vector3(0, 0, 1);

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform parent)
        {
            var world = position;
            this.parent = parent;
            position = world;
        }

        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            forward = d * (float)(1 / System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z));
        }
    }
}
