/*
 * Singleton wrapper around Firebase Analytics. It holds event and parameter name strings, and its
 * methods pass calls on to FirebaseAnalytics. Init turns collection on, sets the sign-up method
 * user property to Google and logs a login event. Callers pass the public name fields to SendLog,
 * or use the helpers for sign-up, screen and purchase events.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class FireBaseAnalyticsManager : SingletonMonoBehaviour<FireBaseAnalyticsManager>
{
    /// <summary>
    /// Parameter keys other code can pass to SendLog; being readonly, they stay fixed for each
    /// instance.
    /// </summary>
    public readonly string _parameterInappItem = "inapp_item";
    public readonly string _parameterLoginKind = "login_kind";
    public readonly string _parameterScreenKind = "screen_kind";
    public readonly string _parameterButtonKind = "button_kind";
    public readonly string _parameterTierUp = "tier_up";
    public readonly string _parameterWave = "wave";

    /// <summary>
    /// Custom event names; SendScreenLog uses _eventScreen.
    /// </summary>
    public readonly string _eventScreen = "screen";
    public readonly string _eventButton = "button_click";
    public readonly string _eventAdCoin = "ad_coin";
    public readonly string _eventAdMeat = "ad_meat";
    public readonly string _eventFreeCoin = "free_coin";
    public readonly string _eventWaveClear = "wave_clear";
    public readonly string _eventContinueGameAd = "game_continueAd";
    public readonly string _eventContinueGameMeat = "game_continueMeat";
    public readonly string _eventInstantItem = "instant_item";


    protected override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    public void SendSignUpLog(string item, string value)
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp, item, value);
    }

    /// <summary>
    /// Logs a screen event carrying one item/value parameter pair.
    /// </summary>
    public void SendScreenLog(string item, string value)
    {
        FirebaseAnalytics.LogEvent(_eventScreen, item, value);
    }

    public void SendLog(string eventName, Parameter[] param)
    {
        FirebaseAnalytics.LogEvent(eventName, param);
    }

    /// <summary>
    /// Logs the purchase as the standard add-payment-info event, with item id, transaction id,
    /// currency and numeric value as its parameters.
    /// </summary>
    public void SetPurchaseLog(string itemId, double value, string currency, string transactionId)
    {
        Parameter[] parameters = {
                new Parameter(_parameterInappItem, itemId),
                new Parameter(FirebaseAnalytics.ParameterTransactionId, transactionId),
                new Parameter(FirebaseAnalytics.ParameterCurrency, currency),
                new Parameter(FirebaseAnalytics.ParameterValue, value)
         };

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAddPaymentInfo, parameters);
    }

    /// <summary>
    /// Sets the user id that later analytics events carry.
    /// </summary>
    public void SetUserId(string id)
    {
        FirebaseAnalytics.SetUserId(id);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }


}
