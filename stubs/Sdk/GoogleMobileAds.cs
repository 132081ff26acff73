// Stand-in for the Google Mobile Ads SDK: every ad loads, shows (a printed line) and closes on later frames.
using System;
using UnityEngine;

#pragma warning disable CS0067 // loads never fail and nobody taps an ad here, so those events are never raised

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("[ads] mobile ads initialized");
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public sealed class AdSize
    {
        /// <summary>
        /// Sizes in this stub carry no dimensions, while the SDK's Banner stands for a 320 by 50
        /// ad.
        /// </summary>
        public static readonly AdSize Banner = new AdSize();
    }

    // No ad is really asked for, so the request carries nothing.
    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public sealed class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public sealed class BannerView
    {
        bool loaded;
        bool shown;

        /// <summary>
        /// The ad unit, size and position are ignored here, while the SDK builds the banner view
        /// for that unit, with that size, at that place on screen.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        // A loaded banner is on screen until it is hidden.
        public void LoadAd(AdRequest request)
        {
            SdkCallbacks.Later(() =>
            {
                loaded = shown = true;
                Debug.Log("[ads] banner loaded");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (loaded && !shown)
            {
                Debug.Log("[ads] banner shown");
            }
            shown = loaded;
        }

        public void Hide()
        {
            if (shown)
            {
                Debug.Log("[ads] banner hidden");
            }
            shown = false;
        }
    }

    public sealed class InterstitialAd
    {
        bool loaded;
        bool destroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            SdkCallbacks.Later(() =>
            {
                if (destroyed)
                {
                    return;
                }
                loaded = true;
                Debug.Log("[ads] interstitial loaded");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        // An interstitial shows once: it opens on a later frame and is closed on the frame after.
        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            loaded = false;
            Debug.Log("[ads] interstitial shown");
            SdkCallbacks.Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                SdkCallbacks.Later(() =>
                {
                    Debug.Log("[ads] interstitial closed");
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
            });
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }

    public sealed class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        static RewardBasedVideoAd()
        {
            Engine.Resetting += () => instance = null;
        }

        RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Both the request and the ad unit are ignored, and the video always loads on a later
        /// frame, whereas the SDK fetches an ad for that unit.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            SdkCallbacks.Later(() =>
            {
                loaded = true;
                Debug.Log("[ads] rewarded video loaded");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // The video opens and plays to its end on a later frame: the viewer is rewarded, then the video closes.
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log("[ads] rewarded video shown");
            SdkCallbacks.Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                SdkCallbacks.Later(() =>
                {
                    Debug.Log("[ads] rewarded video finished");
                    // The reward here is always type reward and amount 1, while the SDK reports
                    // the reward type and amount set for the ad unit.
                    OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
            });
        }
    }
}
