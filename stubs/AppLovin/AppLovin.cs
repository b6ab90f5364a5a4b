// Stand-in for the AppLovin SDK (global class AppLovin): its calls print; events reach the listener object through SendMessage("onAppLovinEventReceived", EVENT) on the next frame.
using StandIns;
using UnityEngine;

public static class AppLovin
{
    private const string EventMethod = "onAppLovinEventReceived";

    private static string _listenerName;

    public static void InitializeSdk()
    {
        Engine.Print("[ad] applovin initialized");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        _listenerName = gameObjectName;
        Engine.Print("[ad] applovin listener " + gameObjectName);
    }

    public static void LoadRewardedInterstitial()
    {
        Engine.Print("[ad] applovin rewarded loading");
        // Loading always succeeds here, a frame later; the real SDK loads over the network and can
        // send a failure event instead.
        Send("LOADEDREWARDED");
    }

    private static void Send(string appLovinEvent)
    {
        string listenerName = _listenerName;
        ServiceFrames.Later(1, () =>
        {
            if (string.IsNullOrEmpty(listenerName))
            {
                return;
            }

            GameObject listener = GameObject.Find(listenerName);
            if (listener != null)
            {
                listener.SendMessage(EventMethod, appLovinEvent, SendMessageOptions.DontRequireReceiver);
            }
        });
    }
}
