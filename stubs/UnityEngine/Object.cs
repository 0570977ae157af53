// Stand-in for the game engine: objects, components and their hierarchy, cloning and destroying.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Each object keeps its own name field here. In Unity, Component.name reads and writes its
        /// GameObject's name; here a component's name stays null.
        /// </summary>
        public string name;

        internal static readonly List<GameObject> _destroyed = new List<GameObject>();

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Instantiate(original, parent == null ? original.transform.position : parent.position + original.transform.position, original.transform.rotation, parent);
        }

        /// <summary>Clones the whole hierarchy, copies the public fields and points references into the original hierarchy at their clones.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clones = new Dictionary<object, object>();
            GameObject clone = Clone(original, clones);
            foreach (var pair in clones.Where(p => p.Key is Component))
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    // A public array or list that is not part of the cloned hierarchy ends up
                    // shared by reference between the original and the clone, whereas Unity gives
                    // the clone its own copy.
                    field.SetValue(pair.Value, value != null && clones.TryGetValue(value, out object cloned) ? cloned : value);
                }
            }
            clone.transform.parent = parent;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (clone.Live)
            {
                foreach (Component component in clones.Values.OfType<MonoBehaviour>()) component.Send("Awake");
            }
            return clone;
        }

        private static GameObject Clone(GameObject original, Dictionary<object, object> clones)
        {
            var clone = new GameObject(original.name) { layer = original.layer };
            clone.transform._local = original.transform._local;
            clone.transform.rotation = original.transform.rotation;
            clones[original] = clone;
            clones[original.transform] = clone.transform;
            foreach (Component component in original._components)
            {
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;
                clone._components.Add(copy);
                clones[component] = copy;
            }
            foreach (Transform child in original.transform._children.ToList())
            {
                Clone(child.gameObject, clones).transform.parent = clone.transform;
            }
            return clone;
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued here; passing a component does nothing, while Unity
            // would remove that component.
            if (obj is GameObject gameObject) _destroyed.Add(gameObject);
        }

        /// <summary>The host's side: the components of type T in the running scene.</summary>
        public static T[] FindObjectsOfType<T>()
        {
            return GameObject._all.Where(g => g.Live).SelectMany(g => g._components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> _all = new List<GameObject>();

        internal readonly List<Component> _components = new List<Component>();

        private readonly bool _prefab;

        internal bool _gone;

        public int layer;

        public Transform transform { get; }

        /// <summary>The host's side: a prefab stays out of the running scene, with its children, until it is cloned.</summary>
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            _prefab = prefab;
            transform = new Transform { gameObject = this };
            _all.Add(this);
        }

        internal bool Live => !_gone && (transform.parent == null ? !_prefab : transform.parent.gameObject.Live);

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        /// <summary>The host's side: adds a component, which awakes at once on a live object.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            _components.Add(component);
            if (Live) component.Send("Awake");
            return component;
        }

        internal void Remove()
        {
            if (_gone) return;
            foreach (Transform child in transform._children.ToList()) child.gameObject.Remove();
            foreach (Component component in _components.Where(c => c._awake)) component.Send("OnDestroy");
            _gone = true;
            transform.parent = null;
            _all.Remove(this);
        }
    }

    public class Component : Object
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool _awake, _started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>Calls the script's message, if it has one; an exception it throws is written out.</summary>
        internal void Send(string message, object argument = null)
        {
            if (message == "Awake") _awake = true;
            if (!_messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                method = GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                _messages[(GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{GetType().Name}.{message}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();

        internal Vector3 _local;

        private Transform _parent;

        public Quaternion rotation;

        /// <summary>Children keep their place relative to the parent and go with it.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?._children.Remove(this);
                // The local offset is kept, so the world position moves with the new parent;
                // Unity's parent setter keeps the world position instead.
                _parent = value;
                _parent?._children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added here; unlike Unity, a parent's rotation is not
            // applied to its children.
            get { return _parent == null ? _local : _parent.position + _local; }
            set { _local = _parent == null ? value : value - _parent.position; }
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
    }
}
