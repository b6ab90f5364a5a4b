// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke, messages).
using System;
using System.Collections;
using System.Collections.Generic;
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

        public bool CompareTag(string tag)
        {
            return _engineGameObject.CompareTag(tag);
        }

        public T GetComponent<T>() { return _engineGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _engineGameObject.GetComponent(type); }
        public Component GetComponent(string type) { return _engineGameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return _engineGameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return _engineGameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { _engineGameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return _engineGameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return _engineGameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _engineGameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return _engineGameObject.GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return _engineGameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _engineGameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _engineGameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { _engineGameObject.GetComponentsInChildren(includeInactive, results); }
        public void GetComponentsInChildren<T>(List<T> results) { _engineGameObject.GetComponentsInChildren(false, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return _engineGameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return _engineGameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return _engineGameObject.GetComponentInParent<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return _engineGameObject.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>() { return _engineGameObject.GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return _engineGameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { _engineGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _engineGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { _engineGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _engineGameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _engineGameObject.SendMessageUpwards(methodName, value, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { _engineGameObject.SendMessageUpwards(methodName, options); }
        public void BroadcastMessage(string methodName) { _engineGameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { _engineGameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { _engineGameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _engineGameObject.BroadcastMessage(methodName, parameter, options); }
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

        public bool isActiveAndEnabled
        {
            get { return _engineEnabled && !ReferenceEquals(_engineGameObject, null) && _engineGameObject.activeInHierarchy && _engineEnableSent; }
        }

        internal override bool IsSwitchedOn { get { return _engineEnabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }
        public bool runInEditMode { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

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

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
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

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopByName(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // ---- invoke -----------------------------------------------------------------------------

        /// <summary>Calls methodName after time seconds (scaled).</summary>
        public void Invoke(string methodName, float time)
        {
            Coroutines.AddInvoke(this, methodName, time, -1.0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Coroutines.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Coroutines.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Coroutines.CancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return Coroutines.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Coroutines.IsInvoking(this, methodName);
        }
    }
}
