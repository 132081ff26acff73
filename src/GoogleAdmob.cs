/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded video in one singleton that
 * persists across scene loads. Start initialises the SDK, starts loading a bottom banner and an
 * interstitial, and wires up the rewarded-video handlers. Interstitials are shown on demand and
 * replaced after each close or failed show. Rewarded videos load only when asked for, play as soon
 * as they load, and report through two callbacks: one for load success and one for whether the
 * reward was earned.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleAdmob : MonoBehaviourSingleton<GoogleAdmob>
{
    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Becomes true only when a banner has loaded; until then ShowBanner ignores its calls and
    /// every RequestBanner call builds and wires a new BannerView.
    /// </summary>
    bool bannerInit = false;

    /// <summary>
    /// The callbacks use 1 for success and 0 for failure: showAdsEnd reports whether the reward was
    /// earned, readyAdsEnd whether the video loaded, and finishInterstitial whether an interstitial
    /// was shown.
    /// </summary>
    Action<int> showAdsEnd;
    Action<int> readyAdsEnd;
    Action<int> finishInterstitial;

    /// <summary>
    /// loadvideoReq marks a rewarded load in flight; redwardSuccess records that the reward event
    /// fired before the video closed.
    /// </summary>
    bool loadvideoReq = false;
    bool redwardSuccess = false;

    private string adUnitId;

    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        DontDestroyOnLoad(gameObject);

        RequestBanner();
        RequestInterstitial();
        InitVideoReward();
    }

    public void RequestBanner()
    {
        AdRequest request;
        if(bannerInit == false)
        {
            string adUnitId  = "YOUR_BANNER_AD_UNIT_ID";
            bannerView       = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
            bannerView.OnAdLoaded += HandleAdLoaded;
            bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
            bannerView.OnAdOpening += HandleAdOpened;
            bannerView.OnAdClosed += HandleAdClosing;
            bannerView.OnAdLeavingApplication += OnAdLeavingApplication;

            request = new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("32E22498E4A5404C")
                .Build();
            bannerView.LoadAd(request);
        }
        else
        {
            // After the first load, the existing view is reused and simply asked for a fresh ad.
            request = new AdRequest.Builder()
                .Build();
            bannerView.LoadAd(request);
        }
    }

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        bannerInit = true;
        // Each banner that loads is shown at once, even if ShowBanner(false) was called earlier.
        bannerView.Show();
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }
    public void HandleAdOpened(object sender, EventArgs args)
    {   
        
    }
    
    public void HandleAdClosing(object sender, EventArgs args)
    {
        
    }
	
    public void OnAdLeavingApplication(object sender, EventArgs args)
    {
    }

    public void ShowBanner(bool enable)
    {
        if(bannerInit == false) return;
        if(enable)
        {
            bannerView.Show();
        }
        else
        {
            bannerView.Hide();
        }
    }

    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // Initialize an InterstitialAd.
        Debug.Log("RequestInterstitial " + adUnitId);
        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdLoaded += HandleAdLoaded2;
        interstitial.OnAdFailedToLoad += HandleAdFailedToLoad2;
        interstitial.OnAdOpening += HandleAdOpened2;
        interstitial.OnAdClosed += HandleAdClosing2;
        interstitial.OnAdLeavingApplication += OnAdLeavingApplication;

        AdRequest request = new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("32BE80DF7B0578AF")
                .Build();

        // Load an interstitial ad.
        interstitial.LoadAd(request);
    }
      
    /// <summary>
    /// The callback receives 1 from HandleAdClosing2 after the ad has been shown and closed. If no
    /// ad was loaded, it receives 0 at once, and the unready ad is destroyed and a new one
    /// requested so that a later call may succeed.
    /// </summary>
    public void ShowInterstitial(Action<int> finish)
    {
        finishInterstitial = finish;
        if(interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            interstitial.Destroy();
            RequestInterstitial();
            if(finishInterstitial != null)
                finishInterstitial(0);
        }
    }

    public void HandleAdLoaded2(object sender, EventArgs args)
    {
        Debug.Log("////////////////1");
    }

    public void HandleAdFailedToLoad2(object sender, EventArgs args)
    {
        Debug.Log("////////////////2");
    }
    public void HandleAdOpened2(object sender, EventArgs args)
    {
        Debug.Log("////////////////3");
    }

    /// <summary>
    /// The callback runs first; the used ad is then destroyed and a replacement requested, so the
    /// next ShowInterstitial already has one loading.
    /// </summary>
    public void HandleAdClosing2(object sender, EventArgs args)
    {
        Debug.Log("////////////////4");
        if(finishInterstitial != null)
            finishInterstitial(1);

        interstitial.Destroy();

        RequestInterstitial();
    }

    public void OnAdLeavingApplication2(object sender, EventArgs args)
    {
        Debug.Log("////////////////5");
    }

    public bool IsVideoReady()
    {
        return rewardBasedVideo.IsLoaded();
    }

    public void InitVideoReward()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// Ad types other than the two listed leave the unit id empty.
    /// </summary>
    void RequestRewardBasedVideo(AdsType adsType)
    {
        string adUnitId = "";
        if(adsType == AdsType.exchageMoney)
            adUnitId = "YOUR_EXCHANGE_MONEY_REWARDED_AD_UNIT_ID";
        else if(adsType == AdsType.gameendDouble)
            adUnitId = "YOUR_GAMEEND_DOUBLE_REWARDED_AD_UNIT_ID";

        // While a load is pending, no second request is made. The callbacks stored by
        // ShowRewardBasedVideo have still been replaced, so the pending load reports to the latest
        // caller.
        if(loadvideoReq)
            return;

        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice("B82655E9101EE9A8").Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
        loadvideoReq = true;
    }

    /// <summary>
    /// Nothing is shown here directly: the video plays from HandleRewardBasedVideoLoaded once
    /// loading succeeds, after ready has been called.
    /// </summary>
    public void ShowRewardBasedVideo(AdsType adsType, Action<int> ready, Action<int> result)
    {
        redwardSuccess = false;

        readyAdsEnd = ready;
        showAdsEnd = result;
        RequestRewardBasedVideo(adsType);
    }

    public void CancelShowRewardBasedVideo()
    {
        // With readyAdsEnd cleared, a load that completes later is neither reported nor shown;
        // showAdsEnd is kept.
        readyAdsEnd = null;
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
        loadvideoReq = false;

        // Show happens only while a caller is waiting; otherwise the loaded video is kept without
        // being shown.
        if(readyAdsEnd != null)
        {
            readyAdsEnd(1);
            rewardBasedVideo.Show();
        }
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        loadvideoReq = false;

        if(readyAdsEnd != null)
        {
            readyAdsEnd(0);
        }
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Closing passes the reward outcome to showAdsEnd and resets the flag for the next video, so
    /// closing before the reward event fires reports 0.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        readyAdsEnd = null;
        if(redwardSuccess == true)
            showAdsEnd(1);
        else
            showAdsEnd(0);
        redwardSuccess = false;
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);

        redwardSuccess = true;
    }
 
    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }
}
