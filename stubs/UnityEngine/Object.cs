// Stand-in for the Unity engine: UnityEngine.Object (destroyed objects compare equal to null), Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId;

        internal bool _engineDestroyed;
        internal string _engineName = string.Empty;
        private readonly int _instanceId;

        public Object()
        {
            _instanceId = System.Threading.Interlocked.Increment(ref _nextInstanceId);
        }

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetNameInternal()
        {
            return _engineName;
        }

        internal virtual void SetNameInternal(string value)
        {
            _engineName = value ?? string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", name, GetType().FullName);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return CompareObjects(this, o);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        /// <summary>True when o is a null reference or an object the engine has destroyed.</summary>
        internal static bool IsDead(Object o)
        {
            return ReferenceEquals(o, null) || o._engineDestroyed;
        }

        private static bool CompareObjects(Object a, Object b)
        {
            bool aDead = IsDead(a);
            bool bDead = IsDead(b);
            if (aDead && bDead)
            {
                return true;
            }
            if (aDead || bDead)
            {
                return false;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareObjects(x, y);
        }

        // ---- destroying -------------------------------------------------------------------------

        /// <summary>Destroys obj at the end of the current frame (after t seconds of scaled time when t is given).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsDead(obj))
            {
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0.0f);
        }

        /// <summary>Keeps a root object (or the root object of a component) when a scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsDead(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null))
            {
                Component c = target as Component;
                if (!ReferenceEquals(c, null))
                {
                    go = c._engineGameObject;
                }
            }
            if (ReferenceEquals(go, null))
            {
                return;
            }
            if (!ReferenceEquals(go._transform._parent, null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._dontDestroyOnLoad = true;
        }

        // ---- finding ----------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every object of the type on active objects of the loaded scenes, in hierarchy order.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in Engine.HierarchyOrder(false))
            {
                // When the type is GameObject or a base of it, such as Object, each GameObject is
                // added and its components are skipped, so FindObjectsOfType(typeof(Object))
                // returns no components; Unity's version also returns the components on those
                // objects.
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    result.Add(go);
                    continue;
                }
                foreach (Component c in go._components)
                {
                    if (!c._engineDestroyed && type.IsInstanceOfType(c))
                    {
                        result.Add(c);
                    }
                }
            }
            return result.ToArray();
        }

        // ---- instantiating ----------------------------------------------------------------------

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }
    }

    /// <summary>
    /// Instantiate's work: clones a hierarchy and its components and copies the serialized fields (public and
    /// [SerializeField] ones; every field of a stand-in type), pointing references into the original hierarchy at the clones.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly object Skip = new object();
        private static readonly Assembly StubsAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsDead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            Component sourceComponent = original as Component;
            if (ReferenceEquals(sourceGo, null) && !ReferenceEquals(sourceComponent, null))
            {
                sourceGo = sourceComponent._engineGameObject;
            }
            if (ReferenceEquals(sourceGo, null))
            {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone;
            Engine.BeginBuild(Engine.BuildingAsset);
            try
            {
                clone = CloneGameObject(sourceGo, map, pairs);
                clone._engineName = sourceGo._engineName + "(Clone)";
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    CopyComponent(pair.Key, pair.Value, map);
                }
                Transform t = clone._transform;
                if (position.HasValue)
                {
                    if (!ReferenceEquals(parent, null))
                    {
                        t.SetParent(parent, false);
                    }
                    t.position = position.Value;
                    t.rotation = rotation ?? Quaternion.identity;
                }
                else if (!ReferenceEquals(parent, null))
                {
                    if (worldPositionStays)
                    {
                        Vector3 p = sourceGo._transform.position;
                        Quaternion r = sourceGo._transform.rotation;
                        t.SetParent(parent, false);
                        t.position = p;
                        t.rotation = r;
                    }
                    else
                    {
                        t.SetParent(parent, false);
                    }
                }
            }
            finally
            {
                Engine.EndBuild();
            }
            if (!ReferenceEquals(sourceComponent, null))
            {
                Object mapped;
                return map.TryGetValue(sourceComponent, out mapped) ? mapped : null;
            }
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            // MemberwiseClone copies every field as it stands, so the copy keeps the original's
            // _instanceId (and so its hash code) and shares any list, array or class instance the
            // original holds; Unity gives the clone its own instance ID and copies serialized
            // fields into new containers.
            Object copy = (Object)memberwise.Invoke(original, null);
            copy._engineDestroyed = false;
            copy._engineName = original._engineName + "(Clone)";
            return copy;
        }

        private static GameObject CloneGameObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source._engineName);
            go._activeSelf = source._activeSelf;
            go._layer = source._layer;
            go._tag = source._tag;
            go.hideFlags = source.hideFlags;
            Transform t = go._transform;
            Transform st = source._transform;
            // These are copied as the clone's own local values, so with no parent and no position
            // given, a clone of a child object sits at the root wherever those local values put
            // it; Unity's Instantiate keeps the original's world position and rotation.
            t._localPosition = st._localPosition;
            t._localRotation = st._localRotation;
            t._localScale = st._localScale;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source._components.ToArray())
            {
                if (c is Transform || c._engineDestroyed)
                {
                    continue;
                }
                Component copy = go.AddComponentInternal(c.GetType(), false);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st._children.ToArray())
            {
                GameObject childClone = CloneGameObject(child._engineGameObject, map, pairs);
                childClone._transform.AttachTo(t);
            }
            return go;
        }

        private static void CopyComponent(Component source, Component target, Dictionary<Object, Object> map)
        {
            Behaviour sb = source as Behaviour;
            if (!ReferenceEquals(sb, null))
            {
                ((Behaviour)target)._engineEnabled = sb._engineEnabled;
            }
            target.hideFlags = source.hideFlags;
            CopyFields(source, target, source.GetType(), map, 0);
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object) || t == typeof(Transform);
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            lock (_fieldCache)
            {
                FieldInfo[] cached;
                if (_fieldCache.TryGetValue(type, out cached))
                {
                    return cached;
                }
                List<FieldInfo> fields = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    bool stub = t.Assembly == StubsAssembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.GetCustomAttribute<NonSerializedAttribute>() != null)
                        {
                            continue;
                        }
                        if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        {
                            continue;
                        }
                        if (!IsSerializableType(f.FieldType, stub))
                        {
                            continue;
                        }
                        fields.Add(f);
                    }
                }
                cached = fields.ToArray();
                _fieldCache[type] = cached;
                return cached;
            }
        }

        internal static bool IsSerializableType(Type t, bool lenient)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t == typeof(object) || t.IsInterface || t.IsAbstract && !t.IsArray)
            {
                return false;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), lenient);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0], lenient);
            }
            if (typeof(IEnumerable).IsAssignableFrom(t))
            {
                return false;
            }
            string ns = t.Namespace ?? string.Empty;
            if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal))
            {
                return t.IsValueType && lenient;
            }
            if (t.IsValueType)
            {
                return true;
            }
            return t.GetCustomAttribute<SerializableAttribute>() != null || t.IsPrimitive;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                object value = CloneValue(f.GetValue(source), f.FieldType, map, depth);
                if (!ReferenceEquals(value, Skip))
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone; Unity's serializer gives a null field of a
            // serializable class or list type a new empty instance when it copies.
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped))
                {
                    return mapped;
                }
                return o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return Skip;
            }
            if (t.IsArray)
            {
                Array src = (Array)value;
                Type elementType = t.GetElementType();
                Array dst = Array.CreateInstance(elementType, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object item = CloneValue(src.GetValue(i), elementType, map, depth + 1);
                    if (!ReferenceEquals(item, Skip))
                    {
                        dst.SetValue(item, i);
                    }
                }
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                Type elementType = t.GetGenericArguments()[0];
                foreach (object item in src)
                {
                    object copy = CloneValue(item, elementType, map, depth + 1);
                    dst.Add(ReferenceEquals(copy, Skip) ? null : copy);
                }
                return dst;
            }
            string ns = t.Namespace ?? string.Empty;
            bool system = ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal);
            if (t.IsValueType)
            {
                if (system)
                {
                    return value;
                }
                object boxed = RuntimeHelpers.GetObjectValue(value);
                CopyFields(value, boxed, t, map, depth + 1);
                return boxed;
            }
            if (system || !IsSerializableType(t, true))
            {
                return Skip;
            }
            object instance = CreateInstance(t);
            CopyFields(value, instance, t, map, depth + 1);
            return instance;
        }

        internal static object CreateInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return ctor.Invoke(null);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
