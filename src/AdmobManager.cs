/*
 * Manages one top banner and one interstitial from Google Mobile Ads, and must be initialized
 * through Init before use. Init stamps both ad timers in GameManager, builds the ads from the
 * Google IDs, loads both and hides the banner. SetBanner later shows or hides the banner.
 * SetFullBanner shows the interstitial when it is loaded and otherwise starts a new load. When the
 * ad closes, the close handler reloads it and clears the opening flag, so the next show can
 * proceed. The play data's _isNoBanner flag suppresses both kinds of ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdmobManager : SingletonMonoBehaviour<AdmobManager>
{
    private BannerView _bannerView;
    private InterstitialAd _interstitial;
    /// <summary>
    /// Inspector-set IDs. Init copies only the Google pair into _bannerID and _fullBannerId.
    /// </summary>
    public string _googleBaner;
    public string _googlefullBannerId;
    public string _iosBaner;
    public string _iosfullBannerId;
    private string _bannerID;
    private string _fullBannerId;

    /// <summary>
    /// True from Show until EventAdClose, and SetFullBanner refuses while it is set, so only one
    /// interstitial is opened at a time.
    /// </summary>
    public bool _isFullAdOpening { get; private set; }
    public int _fullBannerCount { get; set; }

    /// <summary>
    /// Set only at the end of Init. SetBanner returns early until then because _bannerView does not
    /// exist yet.
    /// </summary>
    private bool _isInit;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
        // Stamping _focusAdmobDelay with the current time makes the first focus-path ad in
        // SetFullBanner wait the full cooldown; if it were left at zero, that check would be
        // skipped.
        SingletonMonoBehaviour<GameManager>.Instance._admobDelay = SingletonMonoBehaviour<GameManager>.Instance._focusAdmobDelay = SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks;

        _bannerID = _googleBaner;
        _fullBannerId = _googlefullBannerId;

        _interstitial = new InterstitialAd(_fullBannerId);
        _interstitial.OnAdClosed += EventAdClose;
        _interstitial.OnAdLoaded += EventAdLoaded;
        _interstitial.OnAdOpening += EventAdOpening;
        // Devices whose diagonal is over 6.5 inches get a SmartBanner, and others get the standard
        // banner size.
        if (SingletonMonoBehaviour<GameManager>.Instance.DeviceDiagonalSizeInInches() > 6.5f)
        {
            _bannerView = new BannerView(_bannerID, AdSize.SmartBanner, AdPosition.Top);
        }
        else
        {
            _bannerView = new BannerView(_bannerID, AdSize.Banner, AdPosition.Top);
        }

        AdRequest.Builder builder = new AdRequest.Builder();
        AdRequest request = builder.Build();
        _interstitial.LoadAd(request);
        _bannerView.LoadAd(request);
        // The banner is loaded but kept hidden until SetBanner(true) is called.
        _bannerView.Hide();
        _isInit = true;
    }

    private void EventAdOpening(object sender, EventArgs args)
    {
    }

    private void EventAdLoaded(object sender, EventArgs args)
    {
    }


    /// <summary>
    /// Requesting a new ad right after close keeps an interstitial ready for the next SetFullBanner
    /// call.
    /// </summary>
    private void EventAdClose(object sender, EventArgs args)
    {
        AdRequest.Builder builder = new AdRequest.Builder();
        AdRequest request = builder.Build();
        _interstitial.LoadAd(request);

        _isFullAdOpening = false;
    }

    /// <summary>
    /// Returns true on every call where the counter has reached the remote threshold, and resets
    /// the counter then. With a threshold of 3, calls at counts 0, 1 and 2 return false, and the
    /// fourth call returns true. A threshold of 0 makes every call return true.
    /// </summary>
    public bool CheckFullBanner()
    {
        if(_fullBannerCount >= SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._fullBannerCheckCount)
        {
            _fullBannerCount = 0;
            return true;
        }

        ++_fullBannerCount;
        return false;
    }

    /// <summary>
    /// Returns true only when an interstitial was actually shown. The noTime path applies the
    /// remote cooldown and stamps _focusAdmobDelay, while the other path has no cooldown and stamps
    /// _admobDelay.
    /// </summary>
    public bool SetFullBanner(bool noTime)
    {
        if (_isFullAdOpening)
        {
            return false;
        }

        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner)
        {
            if (noTime)
            {
                // A zero timestamp means no focus-path ad has been recorded, so no cooldown
                // applies.
                if (SingletonMonoBehaviour<GameManager>.Instance._focusAdmobDelay != 0)
                {
                    // Cooldown in minutes: with a remote value of 3 and a last show 2 minutes ago,
                    // the method returns false without showing.
                    if(new TimeSpan(SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks - SingletonMonoBehaviour<GameManager>.Instance._focusAdmobDelay).TotalMinutes < SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._focusAdmobNewDelayCount)
                    {
                        return false;
                    }
                }
                if(_interstitial.IsLoaded())
                {
                    SingletonMonoBehaviour<GameManager>.Instance._focusAdmobDelay = SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks;
                    _interstitial.Show();
                    _isFullAdOpening = true;
                    return true;
                }
                else
                {
                    // When the ad is not ready, a load is requested and false is returned, so a
                    // later call may succeed.
                    AdRequest.Builder builder = new AdRequest.Builder();
                    AdRequest request = builder.Build();
                    _interstitial.LoadAd(request);
                    return false;
                }
            }
            else
            {
                if(_interstitial.IsLoaded())
                {
                    SingletonMonoBehaviour<GameManager>.Instance._admobDelay = SingletonMonoBehaviour<GameManager>.Instance.GetUtcTime().Ticks;
                    _interstitial.Show();
                    _isFullAdOpening = true;
                    return true;
                }
                else
                {
                    AdRequest.Builder builder = new AdRequest.Builder();
                    AdRequest request = builder.Build();
                    _interstitial.LoadAd(request);
                    return false;
                }
            }
        }
        
        return false;
    }

    private void GetNewFullAds()
    {
        _interstitial.Destroy();

        _interstitial = new InterstitialAd(_fullBannerId);
        _interstitial.OnAdClosed += EventAdClose;
        _interstitial.OnAdLoaded += EventAdLoaded;

        AdRequest.Builder builder = new AdRequest.Builder();
        AdRequest request = builder.Build();
        _interstitial.LoadAd(request);
    }

    public void SetBanner(bool isShow)
    {
        if(!_isInit)
        {
            return;
        }

        // Showing requires both the request and the absence of the no-banner purchase flag; any
        // other case hides the banner.
        if (isShow && !SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner)
        {
            _bannerView.Show();
        }
        else
        {
            _bannerView.Hide();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
