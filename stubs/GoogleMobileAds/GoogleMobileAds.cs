// Stand-in for the Google Mobile Ads SDK (namespace GoogleMobileAds.Api): an interstitial loads on the next frame and, shown, opens and closes a frame later; the banner prints its Show/Hide.
using System;
using StandIns;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Top,
    }

    public class InterstitialAd
    {
        private bool _isLoading;
        private bool _isLoaded;
        private bool _isDestroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            ServiceFrames.Touch();
        }

        public void LoadAd(AdRequest request)
        {
            if (_isDestroyed || _isLoading || _isLoaded)
            {
                return;
            }

            _isLoading = true;
            // The ad always loads here, a frame later; the real ad loads over the network and can
            // raise OnAdFailedToLoad instead.
            ServiceFrames.Later(1, () =>
            {
                _isLoading = false;
                if (_isDestroyed)
                {
                    return;
                }

                _isLoaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return _isLoaded && !_isDestroyed;
        }

        /// <summary>
        /// Prints "[ad] interstitial shown"; the ad opens on the next frame and is closed the frame
        /// after. A show before the ad has loaded does nothing.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }

            _isLoaded = false;
            Engine.Print("[ad] interstitial shown");

            ServiceFrames.Later(1, () =>
            {
                if (OnAdOpening != null)
                {
                    OnAdOpening(this, EventArgs.Empty);
                }
            });

            ServiceFrames.Later(2, () =>
            {
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            });
        }

        public void Destroy()
        {
            _isDestroyed = true;
            _isLoaded = false;
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// This is empty here; the real banner requests an ad and shows it once it loads, without a
        /// call to Show.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            Engine.Print("[ad] banner shown");
        }

        public void Hide()
        {
            Engine.Print("[ad] banner hidden");
        }
    }
}
