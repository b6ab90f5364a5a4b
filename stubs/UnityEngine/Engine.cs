// Stand-in for the Unity engine: the host side (Engine.Start/Frame/Touch/...) and the world it runs frame by frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine stand-in. A frame runs, in this order: the input the host set → Start of new
    /// behaviours → Update → coroutines (yield null, WaitForSeconds...), AfterFrames callbacks, task continuations → animations,
    /// particles, audio → LateUpdate → trigger contacts → WaitForEndOfFrame coroutines → the Destroy queue → a pending
    /// scene load → time advances by 1/60 s (scaled by Time.timeScale for Time.time/deltaTime).
    /// </summary>
    public static partial class Engine
    {
        public const int FramesPerSecond = 60;

        private static Action<string> _output = Console.WriteLine;
        private static string _dataDir;
        private static string _rootDir;
        private static Assembly _views;
        private static readonly Dictionary<string, MethodInfo> _sceneViews = new Dictionary<string, MethodInfo>(StringComparer.Ordinal);
        private static readonly Dictionary<string, MethodInfo> _prefabViews = new Dictionary<string, MethodInfo>(StringComparer.Ordinal);

        // World.
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Transform> _roots = new List<Transform>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Component> _tickers = new List<Component>();
        internal static readonly List<Collider> _colliders = new List<Collider>();
        internal static readonly List<Camera> _cameras = new List<Camera>();
        private static readonly List<BuildFrame> _builds = new List<BuildFrame>();
        private static readonly List<PendingDestroy> _destroyQueue = new List<PendingDestroy>();
        private static long _engineSerial;

        // Scene loading.
        private static string _pendingScene;
        private static readonly List<AsyncOperation> _pendingSceneOps = new List<AsyncOperation>();

        // Time.
        internal static int _frameCount;
        internal static double _time;
        internal static double _unscaledTime;
        internal static double _levelLoadTime;
        internal static float _timeScale = 1.0f;
        internal static float _deltaTime = 1.0f / FramesPerSecond;
        internal static bool _inFrame;

        // Device state the host sets.
        internal static NetworkReachability _reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static bool _focused = true;

        private static MainThreadScheduler _scheduler = new MainThreadScheduler();

        /// <summary>Where every line the game shows goes (default Console.WriteLine).</summary>
        public static Action<string> Output
        {
            get { return _output; }
            set { _output = value; }
        }

        /// <summary>Shows one line through Output.</summary>
        public static void Print(string line)
        {
            Action<string> output = _output;
            if (output != null)
            {
                output(line);
            }
        }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The folder of persistent data (GAME_DATA_DIR, default ".gamedata/"); setting it overrides the setting.</summary>
        public static string DataDir
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataDir))
                {
                    return _dataDir;
                }
                string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(env) ? ".gamedata/" : env;
            }
            set { _dataDir = value; }
        }

        /// <summary>The folder that holds Resources/ and stubs/ (found walking up from the current folder, then from the program's folder).</summary>
        public static string RootDir
        {
            get
            {
                if (_rootDir == null)
                {
                    _rootDir = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
                }
                return _rootDir;
            }
            set { _rootDir = value; }
        }

        private static string FindRoot(string start)
        {
            DirectoryInfo dir = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start);
            while (dir != null)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                {
                    return dir.FullName;
                }
                dir = dir.Parent;
            }
            return null;
        }

        /// <summary>The assembly holding the views ([SceneView]/[PrefabView] methods), as given to Start.</summary>
        public static Assembly Views { get { return _views; } }

        /// <summary>
        /// Clears the world (objects, time, input, scene state), remembers the views, reads the settings
        /// (GAME_DATA_DIR, GAME_SEED) and loads the first scene.
        /// </summary>
        public static void Start(string firstScene, Assembly views)
        {
            if (views == null)
            {
                throw new ArgumentNullException("views");
            }
            _scheduler.SetMainThread();
            Teardown();
            _views = views;
            IndexViews(views);
            Directory.CreateDirectory(DataDir);
            string seedText = Environment.GetEnvironmentVariable("GAME_SEED");
            int seed;
            if (!string.IsNullOrEmpty(seedText) && int.TryParse(seedText.Trim(), out seed))
            {
                Random.InitState(seed);
            }
            else
            {
                Random.InitState(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
            }
            RunOnMainScheduler(() =>
            {
                LoadSceneNow(firstScene);
            });
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            if (_views == null)
            {
                throw new InvalidOperationException("Engine.Start must be called before Engine.Frame.");
            }
            _scheduler.SetMainThread();
            RunOnMainScheduler(RunFrame);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs as many frames as s seconds take at 60 frames a second.</summary>
        public static void Seconds(float s)
        {
            Frames((int)Math.Ceiling(s * FramesPerSecond - 1e-4));
        }

        /// <summary>Sets the pointer for the next frame (Input.mousePosition, GetMouseButtonDown/GetMouseButton/GetMouseButtonUp(0)).</summary>
        public static void Touch(Vector3 screenPos, bool down, bool held, bool up)
        {
            Input.SetPending(screenPos, down, held, up);
        }

        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.SetPendingKey(key);
        }

        /// <summary>Sends OnApplicationFocus(on) to every active MonoBehaviour.</summary>
        public static void Focus(bool on)
        {
            _scheduler.SetMainThread();
            RunOnMainScheduler(() =>
            {
                _focused = on;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (!mb._engineDestroyed && mb._engineEnableSent)
                    {
                        Messages.CallMagic(mb, "OnApplicationFocus", on);
                    }
                }
            });
        }

        /// <summary>Application.internetReachability: reachable via the local network when on, not reachable when off.</summary>
        public static void Network(bool on)
        {
            _reachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        }

        /// <summary>The screen point of go's world position through the enabled camera (highest depth first) whose cullingMask holds go's layer.</summary>
        public static Vector3 ScreenPointOf(GameObject go)
        {
            Camera cam = CameraFor(go);
            if (cam == null)
            {
                return new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, 0.0f);
            }
            Vector3 p = cam.WorldToScreenPoint(go.transform.position);
            return new Vector3(p.x, p.y, 0.0f);
        }

        /// <summary>The enabled camera, highest depth first, whose cullingMask holds go's layer.</summary>
        public static Camera CameraFor(GameObject go)
        {
            Camera best = null;
            foreach (Camera cam in _cameras)
            {
                if (cam._engineDestroyed || !cam._engineEnabled || !cam._engineGameObject.activeInHierarchy)
                {
                    continue;
                }
                if ((cam.cullingMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                if (best == null || cam.depth > best.depth)
                {
                    best = cam;
                }
            }
            return best;
        }

        /// <summary>Whether a ray from some enabled camera through this screen point hits an enabled collider on a layer the camera shows.</summary>
        public static bool HitsCollider(Vector3 screenPoint)
        {
            foreach (Camera cam in _cameras.ToArray())
            {
                if (cam._engineDestroyed || !cam._engineEnabled || !cam._engineGameObject.activeInHierarchy)
                {
                    continue;
                }
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(screenPoint), out hit, Mathf.Infinity, cam.cullingMask, QueryTriggerInteraction.Collide))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Runs action on the engine's side after the given number of frames (0: in the current or next frame's coroutine step).</summary>
        public static void AfterFrames(int frames, Action action)
        {
            Coroutines.AddCallback(_frameCount + Math.Max(0, frames), action);
        }

        /// <summary>The root objects: the loaded scene's, then those kept by DontDestroyOnLoad, each in creation order.</summary>
        public static GameObject[] RootObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (Transform t in OrderedRoots())
            {
                result.Add(t._engineGameObject);
            }
            return result.ToArray();
        }

        // ---- frame ----------------------------------------------------------------------------------

        private static void RunOnMainScheduler(Action action)
        {
            // The whole frame runs inside a task on this scheduler, so TaskScheduler.Current is
            // this scheduler during game code, and a ContinueWith that names no scheduler runs
            // later in RunPending on the frame loop; in Unity, main-thread code runs inside no
            // task, so the same call uses the default thread-pool scheduler.
            Task task = new Task(action);
            task.RunSynchronously(_scheduler);
            if (task.IsFaulted && task.Exception != null)
            {
                Debug.LogException(task.Exception.InnerException ?? task.Exception);
            }
        }

        private static void RunFrame()
        {
            _inFrame = true;
            try
            {
                _frameCount++;
                // Every frame advances time by exactly 1/60 s, and unscaled time by the same step,
                // whatever the wall clock does; in Unity, deltaTime follows the real length of
                // each frame.
                _deltaTime = _timeScale / FramesPerSecond;
                Input.BeginFrame();

                RunStarts();
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (!mb._engineDestroyed && mb._engineStarted && mb._engineEnableSent)
                    {
                        Messages.CallMagic(mb, "Update");
                    }
                }
                Coroutines.RunPhase(false);
                Coroutines.RunCallbacks();
                _scheduler.RunPending();
                foreach (Component c in _tickers.ToArray())
                {
                    if (!c._engineDestroyed && c._engineGameObject.activeInHierarchy)
                    {
                        try
                        {
                            c.EngineTick();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (!mb._engineDestroyed && mb._engineStarted && mb._engineEnableSent)
                    {
                        Messages.CallMagic(mb, "LateUpdate");
                    }
                }
                // Trigger contacts are handled here, once per frame after LateUpdate, and no
                // FixedUpdate message is ever sent; Unity calls FixedUpdate and sends the trigger
                // messages in its physics step, which runs before Update.
                Physics.RunTriggers();
                Coroutines.RunPhase(true);
                RunDestroyQueue();
                if (_pendingScene != null && _pendingSceneOps.TrueForAll(op => op.allowSceneActivation))
                {
                    string scene = _pendingScene;
                    _pendingScene = null;
                    LoadSceneNow(scene);
                }
                Compact();
            }
            finally
            {
                Input.EndFrame();
                _time += _deltaTime;
                _unscaledTime += 1.0 / FramesPerSecond;
                _inFrame = false;
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (mb._engineDestroyed || mb._engineStarted || !mb._engineEnableSent)
                    {
                        continue;
                    }
                    mb._engineStarted = true;
                    any = true;
                    object result = Messages.CallMagic(mb, "Start");
                    System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                    if (routine != null && !mb._engineDestroyed && mb._engineGameObject.activeInHierarchy)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void Compact()
        {
            _objects.RemoveAll(o => o._engineDestroyed);
            _behaviours.RemoveAll(b => b._engineDestroyed);
            _tickers.RemoveAll(c => c._engineDestroyed);
            _colliders.RemoveAll(c => c._engineDestroyed);
            _cameras.RemoveAll(c => c._engineDestroyed);
        }

        // ---- world registration -----------------------------------------------------------------

        internal static bool BuildingAsset { get { return _builds.Count > 0 && _builds[_builds.Count - 1].Asset; } }

        internal static long RegisterGameObject(GameObject go)
        {
            long serial = Interlocked.Increment(ref _engineSerial);
            if (BuildingAsset)
            {
                go._isAsset = true;
                return serial;
            }
            _objects.Add(go);
            _roots.Add(go._transform);
            if (_builds.Count > 0)
            {
                _builds[_builds.Count - 1].Note(go);
            }
            return serial;
        }

        internal static void AddRoot(Transform t)
        {
            if (!t._engineGameObject._isAsset && !t._engineGameObject._engineDestroyed)
            {
                _roots.Add(t);
            }
        }

        internal static void RemoveRoot(Transform t)
        {
            _roots.Remove(t);
        }

        /// <summary>Scene objects in hierarchy order (roots in order, each followed by its children); inactive subtrees only when asked.</summary>
        internal static List<GameObject> HierarchyOrder(bool includeInactive)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (Transform root in OrderedRoots())
            {
                Collect(root, includeInactive, result);
            }
            return result;
        }

        /// <summary>The loaded scene's roots in order, then the roots kept by DontDestroyOnLoad (as the engine lists them).</summary>
        private static List<Transform> OrderedRoots()
        {
            List<Transform> scene = new List<Transform>();
            List<Transform> kept = new List<Transform>();
            foreach (Transform t in _roots)
            {
                if (t._engineDestroyed)
                {
                    continue;
                }
                if (t._engineGameObject._dontDestroyOnLoad)
                {
                    kept.Add(t);
                }
                else
                {
                    scene.Add(t);
                }
            }
            scene.AddRange(kept);
            return scene;
        }

        private static void Collect(Transform t, bool includeInactive, List<GameObject> into)
        {
            GameObject go = t._engineGameObject;
            if (go._engineDestroyed || (!includeInactive && !go._activeSelf))
            {
                return;
            }
            into.Add(go);
            for (int i = 0; i < t._children.Count; i++)
            {
                Collect(t._children[i], includeInactive, into);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c._engineGameObject;
            if (go._isAsset)
            {
                return;
            }
            c._engineSerial = Interlocked.Increment(ref _engineSerial);
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                _behaviours.Add(mb);
            }
            if (c.Ticks)
            {
                _tickers.Add(c);
            }
            Collider col = c as Collider;
            if (!ReferenceEquals(col, null))
            {
                _colliders.Add(col);
            }
            Camera cam = c as Camera;
            if (!ReferenceEquals(cam, null))
            {
                _cameras.Add(cam);
            }
            if (_builds.Count > 0)
            {
                _builds[_builds.Count - 1].Note(go);
                return;
            }
            if (go.activeInHierarchy)
            {
                AwakeAndEnable(c);
            }
        }

        // ---- builds (scene views, prefab views, Instantiate): Awake/OnEnable wait for the end --------

        private sealed class BuildFrame
        {
            public readonly bool Asset;
            public readonly List<GameObject> Objects = new List<GameObject>();
            private readonly HashSet<GameObject> _seen = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

            public BuildFrame(bool asset)
            {
                Asset = asset;
            }

            public void Note(GameObject go)
            {
                if (_seen.Add(go))
                {
                    Objects.Add(go);
                }
            }
        }

        internal static void BeginBuild(bool asset)
        {
            _builds.Add(new BuildFrame(asset));
        }

        internal static void EndBuild()
        {
            BuildFrame frame = _builds[_builds.Count - 1];
            _builds.RemoveAt(_builds.Count - 1);
            if (frame.Asset)
            {
                return;
            }
            if (_builds.Count > 0)
            {
                BuildFrame outer = _builds[_builds.Count - 1];
                foreach (GameObject go in frame.Objects)
                {
                    outer.Note(go);
                }
                return;
            }
            List<GameObject> objects = new List<GameObject>(frame.Objects);
            objects.Sort((a, b) => a._engineSerial.CompareTo(b._engineSerial));
            foreach (GameObject go in objects)
            {
                if (go._engineDestroyed || go._isAsset || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (c._engineDestroyed || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    AwakeAndEnable(c);
                }
            }
        }

        // ---- life cycle -------------------------------------------------------------------------

        internal static void AwakeAndEnable(Component c)
        {
            if (!c._engineAwoken)
            {
                c._engineAwoken = true;
                CallHook(c, "Awake");
            }
            if (!c._engineDestroyed && !c._engineEnableSent && c.IsSwitchedOn && c._engineGameObject.activeInHierarchy)
            {
                c._engineEnableSent = true;
                CallHook(c, "OnEnable");
            }
        }

        private static void CallHook(Component c, string hook)
        {
            try
            {
                switch (hook)
                {
                    case "Awake":
                        c.EngineAwake();
                        break;
                    case "OnEnable":
                        c.EngineEnable();
                        break;
                    case "OnDisable":
                        c.EngineDisable();
                        break;
                    case "OnDestroy":
                        c.EngineDestroy();
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (c is MonoBehaviour)
            {
                Messages.CallMagic(c, hook);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was, bool now)
        {
            if (go._isAsset || was == now)
            {
                return;
            }
            List<GameObject> subtree = new List<GameObject>();
            go._transform.CollectSubtree(subtree);
            if (now)
            {
                if (_builds.Count > 0)
                {
                    foreach (GameObject g in subtree)
                    {
                        _builds[_builds.Count - 1].Note(g);
                    }
                    return;
                }
                foreach (GameObject g in subtree)
                {
                    if (g._engineDestroyed || !g.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in g._components.ToArray())
                    {
                        if (c._engineDestroyed || !g.activeInHierarchy)
                        {
                            continue;
                        }
                        AwakeAndEnable(c);
                    }
                }
            }
            else
            {
                foreach (GameObject g in subtree)
                {
                    if (g._engineDestroyed || g.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in g._components.ToArray())
                    {
                        if (c._engineEnableSent && !c._engineDestroyed)
                        {
                            c._engineEnableSent = false;
                            CallHook(c, "OnDisable");
                        }
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (!ReferenceEquals(mb, null))
                        {
                            Coroutines.StopAll(mb);
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b._engineGameObject;
            if (ReferenceEquals(go, null) || go._isAsset || b._engineDestroyed)
            {
                return;
            }
            if (b._engineEnabled)
            {
                if (b._engineAwoken && !b._engineEnableSent && go.activeInHierarchy)
                {
                    b._engineEnableSent = true;
                    CallHook(b, "OnEnable");
                }
            }
            else if (b._engineEnableSent)
            {
                b._engineEnableSent = false;
                CallHook(b, "OnDisable");
            }
        }

        // ---- destroying -------------------------------------------------------------------------

        private struct PendingDestroy
        {
            public Object Target;
            public double Time;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(new PendingDestroy { Target = obj, Time = _time + Math.Max(0.0f, delay) });
        }

        private static void RunDestroyQueue()
        {
            for (int guard = 0; guard < 64; guard++)
            {
                List<PendingDestroy> due = new List<PendingDestroy>();
                List<PendingDestroy> later = new List<PendingDestroy>();
                foreach (PendingDestroy p in _destroyQueue)
                {
                    if (p.Time <= _time + 1e-6)
                    {
                        due.Add(p);
                    }
                    else
                    {
                        later.Add(p);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                _destroyQueue.Clear();
                _destroyQueue.AddRange(later);
                foreach (PendingDestroy p in due)
                {
                    if (!p.Target._engineDestroyed)
                    {
                        DestroyNow(p.Target);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._engineDestroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (!ReferenceEquals(go, null))
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (!ReferenceEquals(c, null))
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (!c._engineGameObject._isAsset)
                {
                    if (c._engineEnableSent)
                    {
                        c._engineEnableSent = false;
                        CallHook(c, "OnDisable");
                    }
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null))
                    {
                        Coroutines.StopAll(mb);
                    }
                    if (c._engineAwoken)
                    {
                        CallHook(c, "OnDestroy");
                    }
                }
                c._engineDestroyed = true;
                c._engineGameObject._components.Remove(c);
                return;
            }
            obj._engineDestroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = new List<GameObject>();
            go._transform.CollectSubtree(subtree);
            if (!go._isAsset)
            {
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g._components.ToArray())
                    {
                        if (c._engineEnableSent && !c._engineDestroyed)
                        {
                            c._engineEnableSent = false;
                            CallHook(c, "OnDisable");
                        }
                    }
                }
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g._components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (!ReferenceEquals(mb, null))
                        {
                            Coroutines.StopAll(mb);
                        }
                    }
                }
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g._components.ToArray())
                    {
                        if (c._engineDestroyed)
                        {
                            continue;
                        }
                        if (c._engineAwoken)
                        {
                            CallHook(c, "OnDestroy");
                        }
                        c._engineDestroyed = true;
                    }
                }
            }
            go._transform.Detach();
            foreach (GameObject g in subtree)
            {
                g._engineDestroyed = true;
                foreach (Component c in g._components)
                {
                    c._engineDestroyed = true;
                }
            }
        }

        /// <summary>
        /// Destroys every object of the previous run as quitting the application would (OnDisable/OnDestroy, so singletons
        /// let go of their instances; nothing of it is shown) and clears all engine state.
        /// </summary>
        private static void Teardown()
        {
            if (_roots.Count > 0)
            {
                Action<string> output = _output;
                _output = null;
                try
                {
                    _builds.Clear();
                    foreach (Transform root in _roots.ToArray())
                    {
                        if (!root._engineDestroyed)
                        {
                            try
                            {
                                DestroyNow(root._engineGameObject);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                finally
                {
                    _output = output;
                }
            }
            foreach (GameObject go in _objects)
            {
                go._engineDestroyed = true;
                foreach (Component c in go._components)
                {
                    c._engineDestroyed = true;
                }
            }
            _objects.Clear();
            _roots.Clear();
            _behaviours.Clear();
            _tickers.Clear();
            _colliders.Clear();
            _cameras.Clear();
            _builds.Clear();
            _destroyQueue.Clear();
            _pendingScene = null;
            _pendingSceneOps.Clear();
            _sceneViews.Clear();
            _prefabViews.Clear();
            _frameCount = 0;
            _time = 0.0;
            _unscaledTime = 0.0;
            _levelLoadTime = 0.0;
            _timeScale = 1.0f;
            _deltaTime = 1.0f / FramesPerSecond;
            _inFrame = false;
            _reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            _focused = true;
            QuitRequested = false;
            _scheduler = new MainThreadScheduler();
            _scheduler.SetMainThread();
            Coroutines.Reset();
            Input.Reset();
            Physics.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Screen.Reset();
            SceneManager.Reset();
            Social.Reset();
        }

        // ---- views and scenes -------------------------------------------------------------------

        private static void IndexViews(Assembly views)
        {
            Type[] types;
            try
            {
                types = views.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    foreach (SceneViewAttribute a in m.GetCustomAttributes<SceneViewAttribute>())
                    {
                        _sceneViews[a.SceneName] = m;
                    }
                    foreach (PrefabViewAttribute a in m.GetCustomAttributes<PrefabViewAttribute>())
                    {
                        _prefabViews[NormalizePath(a.Path)] = m;
                    }
                }
            }
        }

        internal static string NormalizePath(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        internal static IEnumerable<string> PrefabPaths { get { return _prefabViews.Keys; } }

        /// <summary>Builds the prefab of this path from its view (an asset: not in the scene, no Awake); null when there is none.</summary>
        internal static GameObject BuildPrefab(string path)
        {
            MethodInfo m;
            if (!_prefabViews.TryGetValue(NormalizePath(path), out m))
            {
                return null;
            }
            BeginBuild(true);
            try
            {
                return m.Invoke(null, null) as GameObject;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            finally
            {
                EndBuild();
            }
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            _pendingScene = name;
            if (op != null)
            {
                _pendingSceneOps.Add(op);
            }
        }

        private static void LoadSceneNow(string name)
        {
            foreach (Transform root in _roots.ToArray())
            {
                if (!root._engineDestroyed && !root._engineGameObject._dontDestroyOnLoad)
                {
                    DestroyNow(root._engineGameObject);
                }
            }
            _destroyQueue.RemoveAll(p => p.Target._engineDestroyed);
            Compact();
            SceneManager.SetActive(name);
            Print("[scene] " + name);
            MethodInfo view;
            if (!_sceneViews.TryGetValue(name, out view))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            }
            else
            {
                BeginBuild(false);
                try
                {
                    view.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                finally
                {
                    EndBuild();
                }
            }
            _levelLoadTime = _time;
            AsyncOperation[] ops = _pendingSceneOps.ToArray();
            _pendingSceneOps.Clear();
            foreach (AsyncOperation op in ops)
            {
                op.Complete();
            }
            SceneManager.RaiseLoaded();
        }

        // ---- the main-thread task scheduler -----------------------------------------------------

        /// <summary>
        /// Frames run as tasks of this scheduler, so a task continuation the game adds without naming a scheduler
        /// (ContinueWith, await) comes back to the frame loop and runs in the coroutine step of a frame.
        /// </summary>
        private sealed class MainThreadScheduler : TaskScheduler
        {
            private readonly Queue<Task> _queue = new Queue<Task>();
            private int _mainThreadId = -1;

            public void SetMainThread()
            {
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
            }

            protected override void QueueTask(Task task)
            {
                lock (_queue)
                {
                    _queue.Enqueue(task);
                }
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                if (Thread.CurrentThread.ManagedThreadId != _mainThreadId || taskWasPreviouslyQueued)
                {
                    return false;
                }
                return TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (_queue)
                {
                    return _queue.ToArray();
                }
            }

            public void RunPending()
            {
                for (int guard = 0; guard < 10000; guard++)
                {
                    Task task;
                    lock (_queue)
                    {
                        if (_queue.Count == 0)
                        {
                            return;
                        }
                        task = _queue.Dequeue();
                    }
                    TryExecuteTask(task);
                    if (task.IsFaulted && task.Exception != null)
                    {
                        Debug.LogException(task.Exception.InnerException ?? task.Exception);
                    }
                }
            }
        }
    }
}
