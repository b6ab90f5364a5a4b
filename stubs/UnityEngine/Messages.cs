// Stand-in for the Unity engine: finding and calling message methods (Awake, Update, SendMessage targets...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Message methods are found by name on the script's class and its bases (public or not), cached per type.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> _cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _byCount = new Dictionary<(Type, string, int), MethodInfo>();

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        /// <summary>Every instance method of this name, the most derived class first.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            lock (_cache)
            {
                Dictionary<string, MethodInfo[]> byName;
                if (!_cache.TryGetValue(type, out byName))
                {
                    byName = new Dictionary<string, MethodInfo[]>(StringComparer.Ordinal);
                    _cache[type] = byName;
                }
                MethodInfo[] methods;
                if (byName.TryGetValue(name, out methods))
                {
                    return methods;
                }
                List<MethodInfo> found = new List<MethodInfo>();
                HashSet<MethodInfo> seenBase = new HashSet<MethodInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
                        {
                            continue;
                        }
                        MethodInfo baseDef = m.GetBaseDefinition();
                        if (!seenBase.Add(baseDef))
                        {
                            continue;
                        }
                        found.Add(m);
                    }
                }
                methods = found.ToArray();
                byName[name] = methods;
                return methods;
            }
        }

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            lock (_byCount)
            {
                MethodInfo cached;
                if (_byCount.TryGetValue(key, out cached))
                {
                    return cached;
                }
            }
            MethodInfo found = null;
            foreach (MethodInfo m in Methods(type, name))
            {
                if (m.GetParameters().Length == parameterCount)
                {
                    found = m;
                    break;
                }
            }
            lock (_byCount)
            {
                _byCount[key] = found;
            }
            return found;
        }

        /// <summary>Calls a life-cycle message with no argument (or one, for OnApplicationFocus and the like); exceptions are logged.</summary>
        internal static object CallMagic(Component target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null)
            {
                return null;
            }
            return Invoke(target, m, null);
        }

        internal static object CallMagic(Component target, string name, object argument)
        {
            MethodInfo one = null;
            foreach (MethodInfo m in Methods(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (argument == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(argument)))
                {
                    one = m;
                    break;
                }
            }
            if (one != null)
            {
                return Invoke(target, one, new object[] { argument });
            }
            MethodInfo none = Find(target.GetType(), name, 0);
            return none == null ? null : Invoke(target, none, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>SendMessage: calls name on every MonoBehaviour of an active go; true when some script has the method.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (Object.IsDead(go) || !go.activeInHierarchy || string.IsNullOrEmpty(name))
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (c._engineDestroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo target = null;
                object[] args = null;
                MethodInfo[] methods = Methods(c.GetType(), name);
                if (value != null)
                {
                    foreach (MethodInfo m in methods)
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1)
                        {
                            object converted;
                            if (TryConvert(value, ps[0].ParameterType, out converted))
                            {
                                target = m;
                                args = new object[] { converted };
                                break;
                            }
                        }
                    }
                }
                if (target == null)
                {
                    foreach (MethodInfo m in methods)
                    {
                        if (m.GetParameters().Length == 0)
                        {
                            target = m;
                            args = null;
                            break;
                        }
                    }
                }
                if (target == null && value == null)
                {
                    foreach (MethodInfo m in methods)
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1)
                        {
                            target = m;
                            args = new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
                            break;
                        }
                    }
                }
                if (target == null)
                {
                    continue;
                }
                received = true;
                Invoke(c, target, args);
            }
            return received;
        }

        private static bool TryConvert(object value, Type to, out object converted)
        {
            converted = value;
            if (to.IsInstanceOfType(value))
            {
                return true;
            }
            if (to.IsPrimitive && value is IConvertible && value.GetType().IsPrimitive)
            {
                try
                {
                    converted = Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>The IEnumerator-returning method StartCoroutine(name[, value]) starts.</summary>
        internal static MethodInfo FindCoroutineMethod(Type type, string name, object value)
        {
            MethodInfo zero = null;
            MethodInfo one = null;
            foreach (MethodInfo m in Methods(type, name))
            {
                if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                {
                    continue;
                }
                int n = m.GetParameters().Length;
                if (n == 0 && zero == null)
                {
                    zero = m;
                }
                else if (n == 1 && one == null)
                {
                    one = m;
                }
            }
            if (value != null && one != null)
            {
                return one;
            }
            return zero ?? one;
        }
    }
}
