// Stand-in for the Unity engine: GameObject (hierarchy node with components, name, tag, layer and active state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal readonly Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroyOnLoad;
        internal int _layer;
        internal string _tag = "Untagged";
        internal readonly long _engineSerial;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            _engineName = name ?? string.Empty;
            _transform = new Transform();
            _transform._engineGameObject = this;
            _components.Add(_transform);
            _engineSerial = Engine.RegisterGameObject(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    AddComponent(t);
                }
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return _transform; } }

        public int layer
        {
            get { return _layer; }
            // Any value is stored here, unlike Unity, which accepts only layers 0 to 31 and logs
            // an error for others.
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            // Any non-empty string is stored as the tag here, while Unity rejects a tag that is
            // not defined in the project's tag list with an error.
            set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf { get { return _activeSelf; } }

        /// <summary>Active itself and every parent active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (_engineDestroyed)
                {
                    return false;
                }
                for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
                {
                    if (!t._engineGameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _engineDestroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            Engine.ActiveChanged(this, was, now);
        }

        // ---- components -------------------------------------------------------------------------

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type componentType, bool addRequired)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + (componentType == null ? "null" : componentType.Name) + "' is not a component type that can be added.");
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            if (addRequired)
            {
                foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    AddRequired(req.m_Type0);
                    AddRequired(req.m_Type1);
                    AddRequired(req.m_Type2);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._engineGameObject = this;
            _components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        private void AddRequired(Type t)
        {
            if (t != null && ReferenceEquals(GetComponentRaw(t), null))
            {
                AddComponent(t);
            }
        }

        internal Component GetComponentRaw(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._engineDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            // A requested type that is neither a component nor an interface just finds nothing
            // here, whereas Unity throws an ArgumentException for it.
            return (T)(object)GetComponentRaw(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return GetComponentRaw(type);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in _components)
            {
                if (!c._engineDestroyed && c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in _transform.SubtreePreOrder())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                Component c = go.GetComponentRaw(type);
                if (!ReferenceEquals(c, null))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            foreach (GameObject go in _transform.SubtreePreOrder())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                result.AddRange(go.GetComponents<T>());
            }
            return result.ToArray();
        }

        // ---- messages ---------------------------------------------------------------------------

        /// <summary>Calls methodName on every MonoBehaviour of this object: the overload taking one parameter, or the one taking none.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }

        // ---- finding ----------------------------------------------------------------------------

        /// <summary>
        /// The first active object named name, in hierarchy order. A name with '/' is a path: "A/B" is a child B
        /// of an object A anywhere, "/A/B" starts at a root.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in Engine.HierarchyOrder(false))
                {
                    if (go._engineName == name)
                    {
                        return go;
                    }
                }
                return null;
            }
            bool absolute = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.HierarchyOrder(false))
            {
                if (absolute && !ReferenceEquals(go._transform._parent, null))
                {
                    continue;
                }
                if (go._engineName != parts[0])
                {
                    continue;
                }
                Transform found = go._transform.FindPath(parts, 1, true);
                if (!ReferenceEquals(found, null))
                {
                    return found._engineGameObject;
                }
            }
            return null;
        }
    }
}
