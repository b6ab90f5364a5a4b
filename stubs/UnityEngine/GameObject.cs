// Stand-in for the Unity engine: GameObject (hierarchy node with components, name, tag, layer and active state).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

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
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool isStatic { get; set; }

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

        [Obsolete("use activeSelf/activeInHierarchy")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public Scene scene { get { return _isAsset ? default(Scene) : SceneManager.GetActiveScene(); } }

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

        [Obsolete("use SetActive")]
        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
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
            return (T)(object)GetComponentRaw(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return GetComponentRaw(type);
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
            {
                if (!c._engineDestroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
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

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in _components)
            {
                if (!c._engineDestroyed && type.IsInstanceOfType(c))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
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

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> result = new List<Component>();
            foreach (GameObject go in _transform.SubtreePreOrder())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                result.AddRange(go.GetComponents(type));
            }
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
            {
                if (!includeInactive && !t._engineGameObject.activeInHierarchy)
                {
                    continue;
                }
                Component c = t._engineGameObject.GetComponentRaw(type);
                if (!ReferenceEquals(c, null))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
            {
                if (!includeInactive && !t._engineGameObject.activeInHierarchy)
                {
                    continue;
                }
                result.AddRange(t._engineGameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        // ---- messages ---------------------------------------------------------------------------

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls methodName on every MonoBehaviour of this object: the overload taking one parameter, or the one taking none.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
            {
                received |= Messages.Send(t._engineGameObject, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        /// <summary>SendMessage to this object and every active child below it.</summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in _transform.SubtreePreOrder())
            {
                if (go != this && !go.activeInHierarchy)
                {
                    continue;
                }
                received |= Messages.Send(go, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("BroadcastMessage {0} has no receiver!", methodName));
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

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.HierarchyOrder(false))
            {
                if (go._tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in Engine.HierarchyOrder(false))
            {
                if (go._tag == tag)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
