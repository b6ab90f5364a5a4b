// Stand-in for the AdColony SDK's classes (namespace AdColony; its enums and IAds are in src/AdColony): configuring and requesting fill a zone on the next frame; a shown ad plays its audio and closes a frame later.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace AdColony
{
    public class AppOptions
    {
        /// <summary>
        /// An AdOrientationType (declared with the game's copy of the SDK's enums).
        /// </summary>
        public Enum AdOrientation { get; set; }
    }

    public class AdOptions
    {
        public bool ShowPostPopup { get; set; }
    }

    public class Zone
    {
        internal Zone()
        {
        }
    }

    public class InterstitialAd
    {
        internal InterstitialAd()
        {
        }

        /// <summary>
        /// True once shown: an ad plays once.
        /// </summary>
        public bool Expired { get; internal set; }
    }

    public static class Ads
    {
        private static readonly List<string> _zoneIds = new List<string>();
        private static bool _isConfigured;
        private static Action<List<Zone>> _onConfigurationCompleted;
        private static Action<InterstitialAd> _onRequestInterstitial;
        private static Action _onRequestInterstitialFailed;
        private static Action<InterstitialAd> _onAudioStarted;
        private static Action<InterstitialAd> _onAudioStopped;
        private static Action<InterstitialAd> _onClosed;
        private static Action<InterstitialAd> _onExpiring;

        public static event Action<List<Zone>> OnConfigurationCompleted
        {
            add { ServiceFrames.Touch(); _onConfigurationCompleted += value; }
            remove { _onConfigurationCompleted -= value; }
        }

        public static event Action<InterstitialAd> OnRequestInterstitial
        {
            add { ServiceFrames.Touch(); _onRequestInterstitial += value; }
            remove { _onRequestInterstitial -= value; }
        }

        public static event Action OnRequestInterstitialFailed
        {
            add { ServiceFrames.Touch(); _onRequestInterstitialFailed += value; }
            remove { _onRequestInterstitialFailed -= value; }
        }

        public static event Action<InterstitialAd> OnAudioStarted
        {
            add { ServiceFrames.Touch(); _onAudioStarted += value; }
            remove { _onAudioStarted -= value; }
        }

        public static event Action<InterstitialAd> OnAudioStopped
        {
            add { ServiceFrames.Touch(); _onAudioStopped += value; }
            remove { _onAudioStopped -= value; }
        }

        public static event Action<InterstitialAd> OnClosed
        {
            add { ServiceFrames.Touch(); _onClosed += value; }
            remove { _onClosed -= value; }
        }

        public static event Action<InterstitialAd> OnExpiring
        {
            add { ServiceFrames.Touch(); _onExpiring += value; }
            remove { _onExpiring -= value; }
        }

        static Ads()
        {
            ServiceFrames.NewWorld += Reset;
        }

        /// <summary>
        /// A new engine world is a new run of the app: no listener and no configuration remain.
        /// </summary>
        private static void Reset()
        {
            _zoneIds.Clear();
            _isConfigured = false;
            _onConfigurationCompleted = null;
            _onRequestInterstitial = null;
            _onRequestInterstitialFailed = null;
            _onAudioStarted = null;
            _onAudioStopped = null;
            _onClosed = null;
            _onExpiring = null;
        }

        public static void Configure(string appId, AppOptions options, params string[] zoneIds)
        {
            ServiceFrames.Touch();
            _zoneIds.Clear();
            if (zoneIds != null)
            {
                _zoneIds.AddRange(zoneIds);
            }

            _isConfigured = true;

            List<Zone> zones = new List<Zone>();
            foreach (string zoneId in _zoneIds)
            {
                zones.Add(new Zone());
            }

            ServiceFrames.Later(1, () =>
            {
                if (_onConfigurationCompleted != null)
                {
                    _onConfigurationCompleted(zones);
                }
            });
        }

        /// <summary>
        /// A zone given to Configure is filled on the next frame; any other request fails then.
        /// </summary>
        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            ServiceFrames.Touch();
            if (!_isConfigured || !_zoneIds.Contains(zoneId))
            {
                ServiceFrames.Later(1, () =>
                {
                    if (_onRequestInterstitialFailed != null)
                    {
                        _onRequestInterstitialFailed();
                    }
                });
                return;
            }

            InterstitialAd ad = new InterstitialAd();

            ServiceFrames.Later(1, () =>
            {
                if (_onRequestInterstitial != null)
                {
                    _onRequestInterstitial(ad);
                }
            });
        }

        /// <summary>
        /// Prints "[ad] adcolony shown"; the next frame the ad's audio starts and stops (it is
        /// watched to the end), the frame after it closes.
        /// </summary>
        public static void ShowAd(InterstitialAd ad)
        {
            ServiceFrames.Touch();
            if (ad == null || ad.Expired)
            {
                Engine.Print("[ad] adcolony no ad to show");
                return;
            }

            ad.Expired = true;
            Engine.Print("[ad] adcolony shown");

            ServiceFrames.Later(1, () =>
            {
                if (_onAudioStarted != null)
                {
                    _onAudioStarted(ad);
                }

                if (_onAudioStopped != null)
                {
                    _onAudioStopped(ad);
                }
            });

            ServiceFrames.Later(2, () =>
            {
                if (_onClosed != null)
                {
                    _onClosed(ad);
                }
            });
        }
    }
}
