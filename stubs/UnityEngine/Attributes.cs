// Stand-in for the Unity engine: inspector and serialization attributes, and the view markers SceneView/PrefabView.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Adding a component with this attribute first adds the components it names when missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    /// <summary>Marks the static method that builds the scene of this name: <c>[SceneView("Init")] public static void Build()</c>.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class SceneViewAttribute : Attribute
    {
        public SceneViewAttribute(string sceneName)
        {
            SceneName = sceneName;
        }

        public string SceneName { get; private set; }
    }

    /// <summary>Marks the static method that builds the prefab Resources.Load finds at this path: <c>[PrefabView("Prefab/ObjectPool/CARD")] public static GameObject Build()</c>.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class PrefabViewAttribute : Attribute
    {
        public PrefabViewAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace UnityEngine.Serialization
{
}
