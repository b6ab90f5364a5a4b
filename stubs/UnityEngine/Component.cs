// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, messages).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _engineGameObject;
        internal bool _engineAwoken;
        internal bool _engineEnableSent;
        internal bool _engineStarted;
        internal long _engineSerial;

        public GameObject gameObject { get { return _engineGameObject; } }
        public Transform transform { get { return ReferenceEquals(_engineGameObject, null) ? null : _engineGameObject._transform; } }

        public string tag
        {
            get { return _engineGameObject.tag; }
            set { _engineGameObject.tag = value; }
        }

        internal override string GetNameInternal()
        {
            return ReferenceEquals(_engineGameObject, null) ? _engineName : _engineGameObject._engineName;
        }

        internal override void SetNameInternal(string value)
        {
            if (ReferenceEquals(_engineGameObject, null))
            {
                base.SetNameInternal(value);
            }
            else
            {
                _engineGameObject.name = value;
            }
        }

        /// <summary>Whether the engine counts this component as switched on (Behaviour.enabled; always for other components).</summary>
        internal virtual bool IsSwitchedOn { get { return true; } }

        /// <summary>Engine hooks for built-in components: called where a MonoBehaviour gets Awake/OnEnable/OnDisable/OnDestroy.</summary>
        internal virtual void EngineAwake()
        {
        }

        internal virtual void EngineEnable()
        {
        }

        internal virtual void EngineDisable()
        {
        }

        internal virtual void EngineDestroy()
        {
        }

        /// <summary>Per-frame work of built-in components (animations, particles, audio), after the coroutines.</summary>
        internal virtual void EngineTick()
        {
        }

        internal virtual bool Ticks { get { return false; } }

        public T GetComponent<T>() { return _engineGameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _engineGameObject.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return _engineGameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _engineGameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool _engineEnabled = true;

        /// <summary>Switching a behaviour off sends OnDisable; switching it on sends OnEnable when its object is active.</summary>
        public bool enabled
        {
            get { return _engineEnabled; }
            set
            {
                if (_engineEnabled == value)
                {
                    return;
                }
                _engineEnabled = value;
                Engine.EnabledChanged(this);
            }
        }

        internal override bool IsSwitchedOn { get { return _engineEnabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // ---- coroutines -------------------------------------------------------------------------

        /// <summary>Runs routine up to its first yield now and goes on with it frame after frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>Starts the coroutine method of this name (with one argument when value is given or the method takes one).</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.FindCoroutineMethod(GetType(), methodName, value);
            if (method == null)
            {
                Debug.LogError(string.Format("Coroutine '{0}' couldn't be started!", methodName));
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            if (routine == null)
            {
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.StopByRoutine(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopByName(this, methodName);
        }
    }
}
