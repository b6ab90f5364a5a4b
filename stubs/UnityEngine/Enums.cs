// Stand-in for the Unity engine: enumerations the game, the views and the other stand-ins name.
namespace UnityEngine
{
    /// <summary>
    /// Each enum here keeps Unity's numeric values but holds only some of Unity's members, so
    /// casting any other Unity value gives an unnamed number.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22,
        Korean = 23,
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum RenderTextureFormat
    {
        Default = 7,
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public enum Space
    {
        World = 0,
        Self = 1,
    }

    [System.Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61,
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Exception = 4,
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2,
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
    }

    /// <summary>Screen.sleepTimeout values.</summary>
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
