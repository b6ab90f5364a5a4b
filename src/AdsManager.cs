using UnityEngine;
using System.Collections.Generic;
using AdColony;
using Firebase.Analytics;

public class AdsManager : SingletonMonoBehaviour<AdsManager> {

    public bool _isAdShow { get; set; }

    private System.Action<bool> _action;

    private ADS_KIND _adsKind;

    Dictionary<string, object> _option;


    private InterstitialAd _Ad;
    // adcolony
    private string _adcolonyAppId;
    private string[] _adcolonyZoneId;

    public string _androidAppid;
    public string _androidZoneid;

    public string _iosAppid;
    public string _iosZoneid;

    string _zoneId = "rewardedVideo";


    // 코드 상수값
    private const string VIDEOBEGAN = "VIDEOBEGAN";
    private const string VIDEOSTOPPED = "VIDEOSTOPPED";
    private const string LOADEDREWARDED = "LOADEDREWARDED";
    private const string LOADREWARDEDFAILED = "LOADREWARDEDFAILED";
    private const string HIDDENREWARDED = "HIDDENREWARDED";
    private const string REWARDAPPROVEDINFO = "REWARDAPPROVEDINFO";

    // 애드콜로니 가능 체크
    private bool _isAdColonyCanRequest = false; 
    protected override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
        AdcolonyAdsInit();

        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener("AdsManager");

        AppLovin.LoadRewardedInterstitial();
    }

    private void AdcolonyAdsInit()
    {
        _adcolonyAppId = _androidAppid;
        _adcolonyZoneId = new string[] { _androidZoneid };

        AppOptions appOption = new AppOptions();
        appOption.AdOrientation = AdOrientationType.AdColonyOrientationAll;

        Ads.OnConfigurationCompleted += Ads_OnConfigurationCompleted;
        Ads.OnClosed += Ads_OnClosed;
        Ads.OnRequestInterstitial += Ads_OnRequestInterstitial;
        Ads.OnRequestInterstitialFailed += Ads_OnRequestInterstitialFailed;
        Ads.OnAudioStarted += Ads_OnAudioStarted;
        Ads.OnAudioStopped += Ads_OnAudioStopped;
        Ads.OnExpiring += Ads_OnExpiring;
        Ads.Configure(_adcolonyAppId, appOption, _adcolonyZoneId);
    }

    private void Ads_OnAudioStopped(InterstitialAd ad)
    {
        if (SingletonMonoBehaviour<GameManager>.Instance.isBgm)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(true);
        }
    }

    private void Ads_OnAudioStarted(InterstitialAd ad)
    {
        if (SingletonMonoBehaviour<GameManager>.Instance.isBgm)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(false);
        }
    }

    private void Ads_OnExpiring(InterstitialAd ad)
    {
        _isAdColonyCanRequest = true;
        RequestAdcolony();
    }

    private void Ads_OnRequestInterstitialFailed()
    {
        _isAdColonyCanRequest = true;
    }

    private void Ads_OnRequestInterstitial(InterstitialAd ad)
    {
        _Ad = ad;
        _isAdColonyCanRequest = false;
    }

    private void Ads_OnClosed(InterstitialAd ad)
    {
        _isAdColonyCanRequest = true;
        RequestAdcolony();

        _action(true);
    }

    private void Ads_OnConfigurationCompleted(List<Zone> zones)
    {
        _isAdColonyCanRequest = true;

        RequestAdcolony();

    }

    private void RequestAdcolony()
    {
        if (_isAdColonyCanRequest == false)
            return;

        _Ad = null;

        AdOptions option = new AdOptions();
        option.ShowPostPopup = false;
        option.ShowPostPopup = false;

        Ads.RequestInterstitialAd(_adcolonyZoneId[0], option);
    }

    // event listeners
    void onAppLovinEventReceived(string _event)
    {
        switch (_event)
        {
            case VIDEOBEGAN:
                if (SingletonMonoBehaviour<GameManager>.Instance.isBgm)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(false);
                }

                _isAdShow = true;
                break;
            case VIDEOSTOPPED:
                if (SingletonMonoBehaviour<GameManager>.Instance.isBgm)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(true);
                }

                break;

            case REWARDAPPROVEDINFO:
                string[] split = _event.Split('|');
                double amount = split.Length > 2 ? double.Parse(split[1]) : 0;
                string currency = split.Length > 2 ? split[2] : string.Empty;
                break;

            case LOADEDREWARDED:
                break;
            case LOADREWARDEDFAILED:
                break;
            case HIDDENREWARDED:
                _action(true);
                AppLovin.LoadRewardedInterstitial();
                break;
            default:
                break;
        }
    }


    public bool GetAdReady()
    {
#if UNITY_EDITOR
        return false;
#endif
        return _Ad != null;
    }

    public bool ShowAds(System.Action<bool> action)
    {
#if UNITY_EDITOR
        return false;
#endif
        _action = action;
        Ads.ShowAd(_Ad);
        return _Ad != null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
