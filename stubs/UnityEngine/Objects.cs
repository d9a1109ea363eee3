// Stand-in for the Unity engine, written from its callers: objects, components, Instantiate and Destroy,
// and the frame that the host runs (Start, Update, the physics step, then the queued destroys).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// The copy is always set active, whereas Unity keeps the original's active state; rotation
        /// is ignored, and each field the component's own classes declare is copied, private or
        /// not, where Unity copies only serialized fields.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(copies, parent);
            copy.transform.position = position;
            copy.SetActive(true);
            foreach (var (from, to) in copies.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            {
                for (Type type = from.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(from);
                        field.SetValue(to, value is Object part && copies.TryGetValue(part, out Object ownPart) ? ownPart : value);
                    }
                }
            }
            return copy;
        }

        public static void Destroy(Object obj) => Engine.DestroyQueue.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        /// <summary>
        /// No Awake or OnEnable is sent here, unlike Unity, which calls them as a component is
        /// added to an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag nobody uses gives an empty array here, while Unity throws for a tag not defined in
        /// its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        internal GameObject Copy(Dictionary<Object, Object> copies, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.SetParent(parent);
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            copy.transform.up = transform.up;
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                var own = (Component)Activator.CreateInstance(component.GetType());
                own.gameObject = copy;
                copy.components.Add(own);
                copies[component] = own;
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Copy(copies, copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world position: moving a parent does not move its children here, unlike Unity's
        /// Transform.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 up = new Vector3(0f, 1f, 0f);
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    // The host's part of the engine: the scene's objects and one call that runs a frame.
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            Objects.Clear();
            DestroyQueue.Clear();
            Physics2D.Contacts.Clear();
            Input.Axes.Clear();
            Input.KeysDown.Clear();
            Input.MouseButtonsDown.Clear();
        }

        public static void RunFrame()
        {
            foreach (MonoBehaviour script in StartNew())
            {
                Send(script, "Update");
            }
            StartNew(); //what Update instantiated starts before it can touch anything, as in Unity
            // Physics runs once per frame after Update with the fixed deltaTime; Unity steps
            // physics in its fixed-timestep loop ahead of Update.
            Physics2D.Step();
            foreach (Object obj in DestroyQueue.ToList())
            {
                Remove(obj);
            }
            DestroyQueue.Clear();
        }

        static List<MonoBehaviour> StartNew()
        {
            List<MonoBehaviour> scripts = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            return scripts;
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            if (obj is GameObject gameObject && Objects.Remove(gameObject))
            {
                gameObject.components.ForEach(c => c.destroyed = true);
                gameObject.transform.SetParent(null);
                gameObject.transform.children.ToList().ForEach(child => Remove(child.gameObject));
            }
        }

        // Calls a script's message by name, private or not; an exception is logged and the frame goes on.
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!Messages.TryGetValue(key, out MethodInfo method))
            {
                Messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
