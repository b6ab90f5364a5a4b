// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB.Init answers at once, ActivateApp prints "[facebook] activate app".
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Engine.Print("[facebook] init");

            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Engine.Print("[facebook] activate app");
        }
    }
}
