// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are built from the [SceneView] views at the end of a frame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
    }

    public struct Scene
    {
        private readonly string _engineName;

        internal Scene(string name)
        {
            _engineName = name;
        }

        public bool IsValid()
        {
            return _engineName != null;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other)._engineName == _engineName;
        }

        public override int GetHashCode()
        {
            return _engineName == null ? 0 : _engineName.GetHashCode();
        }
    }

    /// <summary>LoadScene/LoadSceneAsync load at the end of the frame: what is not kept by DontDestroyOnLoad is destroyed and the scene's view builds the new objects.</summary>
    public static class SceneManager
    {
        private static Scene _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Reset()
        {
            _active = default(Scene);
        }

        internal static void SetActive(string name)
        {
            Scene old = _active;
            if (old.IsValid())
            {
                Action<Scene> unloaded = sceneUnloaded;
                if (unloaded != null)
                {
                    unloaded(old);
                }
            }
            _active = new Scene(name);
            Action<Scene, Scene> changed = activeSceneChanged;
            if (changed != null)
            {
                changed(old, _active);
            }
        }

        internal static void RaiseLoaded()
        {
            Action<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                try
                {
                    loaded(_active, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The mode argument is ignored here, while Unity also supports additive loading.
            Engine.RequestScene(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.SetProgress(0.9f);
            Engine.RequestScene(sceneName, op);
            return op;
        }
    }
}
