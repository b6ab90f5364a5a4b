// Stand-in for the Unity engine: coroutines and yield instructions (WaitForSeconds, WaitForEndOfFrame, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yield it to wait until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _finished;
        internal int _lastStepFrame = -1;
        internal Coroutines.WaitKind _wait;
        internal double _resumeTime;
        internal Coroutine _waitCoroutine;
        internal AsyncOperation _waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            _owner = owner;
            _root = root;
            _methodName = methodName;
            _stack.Push(root);
        }
    }

    /// <summary>Waits the given seconds of scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A yield instruction that keeps the coroutine waiting while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    /// <summary>An operation that completes later (scene loads); isDone once complete.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        private float _progress;
        private bool _allowSceneActivation = true;
        public AsyncOperation()
        {
        }

        /// <summary>
        /// Handlers run only from Complete, so one added after the operation is already done is
        /// never called in this stub; Unity calls a handler that is registered after completion
        /// right away.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public bool isDone { get { return _isDone; } }

        /// <summary>While false, a scene load waits at progress 0.9; setting it true lets it load at the end of the frame.</summary>
        public bool allowSceneActivation
        {
            get { return _allowSceneActivation; }
            set { _allowSceneActivation = value; }
        }

        /// <summary>
        /// The progress set here is kept in a private field only; this stub has no public progress
        /// property to read it, unlike Unity's AsyncOperation.
        /// </summary>
        internal void SetProgress(float p)
        {
            _progress = p;
        }

        internal void Complete()
        {
            if (_isDone)
            {
                return;
            }
            _isDone = true;
            _progress = 1.0f;
            Action<AsyncOperation> handler = completed;
            if (handler != null)
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>The engine's coroutine scheduler, and the callbacks of Engine.AfterFrames.</summary>
    internal static class Coroutines
    {
        internal enum WaitKind
        {
            Frame,
            Seconds,
            EndOfFrame,
            Coroutine,
            Operation,
        }

        private sealed class Callback
        {
            public int Frame;
            public Action Action;
        }

        private static readonly List<Coroutine> _all = new List<Coroutine>();
        private static readonly List<Callback> _callbacks = new List<Callback>();

        internal static void Reset()
        {
            _all.Clear();
            _callbacks.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner._engineDestroyed || ReferenceEquals(owner._engineGameObject, null) || owner._engineGameObject._isAsset || !owner._engineGameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            _all.Add(co);
            Step(co);
            return co;
        }

        private static bool OwnerAlive(Coroutine co)
        {
            return !co._owner._engineDestroyed && co._owner._engineGameObject.activeInHierarchy;
        }

        private static void Finish(Coroutine co)
        {
            co._finished = true;
            co._stack.Clear();
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine co)
        {
            co._lastStepFrame = Engine._frameCount;
            co._waitCoroutine = null;
            co._waitOperation = null;
            for (int guard = 0; guard < 100000; guard++)
            {
                if (co._finished || co._stack.Count == 0)
                {
                    co._finished = true;
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co._finished)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        Finish(co);
                        ResumeWaiters(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y == null)
                {
                    co._wait = WaitKind.Frame;
                    return;
                }
                WaitForSeconds seconds = y as WaitForSeconds;
                if (seconds != null)
                {
                    co._wait = WaitKind.Seconds;
                    co._resumeTime = Engine._time + seconds._seconds;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    co._wait = WaitKind.EndOfFrame;
                    return;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    co._wait = other._finished ? WaitKind.Frame : WaitKind.Coroutine;
                    co._waitCoroutine = other;
                    return;
                }
                AsyncOperation op = y as AsyncOperation;
                if (op != null)
                {
                    co._wait = op.isDone ? WaitKind.Frame : WaitKind.Operation;
                    co._waitOperation = op;
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._wait = WaitKind.Frame;
                return;
            }
            Debug.LogError("Coroutine ran too long without yielding and was stopped.");
            Finish(co);
        }

        /// <summary>A coroutine that yielded another one goes on as soon as that one ends.</summary>
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in _all.ToArray())
            {
                if (!co._finished && co._wait == WaitKind.Coroutine && ReferenceEquals(co._waitCoroutine, finished) && OwnerAlive(co))
                {
                    Step(co);
                }
            }
        }

        /// <summary>Resumes the coroutines that are due: after Update (endOfFrame false) or at the end of the frame.</summary>
        internal static void RunPhase(bool endOfFrame)
        {
            Coroutine[] snapshot = _all.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (co._finished)
                {
                    continue;
                }
                if (!OwnerAlive(co))
                {
                    Finish(co);
                    continue;
                }
                if (endOfFrame)
                {
                    if (co._wait == WaitKind.EndOfFrame)
                    {
                        Step(co);
                    }
                    continue;
                }
                if (co._lastStepFrame >= Engine._frameCount)
                {
                    continue;
                }
                bool due;
                switch (co._wait)
                {
                    case WaitKind.Frame:
                        due = true;
                        break;
                    case WaitKind.Seconds:
                        due = Engine._time + 1e-5 >= co._resumeTime;
                        break;
                    case WaitKind.Coroutine:
                        due = co._waitCoroutine == null || co._waitCoroutine._finished;
                        break;
                    case WaitKind.Operation:
                        due = co._waitOperation == null || co._waitOperation.isDone;
                        break;
                    default:
                        due = false;
                        break;
                }
                if (due)
                {
                    Step(co);
                }
            }
            _all.RemoveAll(c => c._finished);
        }

        internal static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return;
            }
            foreach (Coroutine co in _all)
            {
                if (ReferenceEquals(co._owner, owner) && ReferenceEquals(co._root, routine))
                {
                    Finish(co);
                }
            }
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in _all)
            {
                if (ReferenceEquals(co._owner, owner) && co._methodName == methodName)
                {
                    Finish(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in _all)
            {
                if (ReferenceEquals(co._owner, owner))
                {
                    Finish(co);
                }
            }
        }

        internal static void AddCallback(int frame, Action action)
        {
            if (action != null)
            {
                _callbacks.Add(new Callback { Frame = frame, Action = action });
            }
        }

        /// <summary>Calls the engine callbacks of AfterFrames that are due.</summary>
        internal static void RunCallbacks()
        {
            if (_callbacks.Count > 0)
            {
                List<Callback> due = _callbacks.FindAll(c => c.Frame <= Engine._frameCount);
                _callbacks.RemoveAll(c => c.Frame <= Engine._frameCount);
                foreach (Callback c in due)
                {
                    try
                    {
                        c.Action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
