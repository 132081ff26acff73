using System;
using UnityEngine;

public class AdManager : MonoBehaviourSingleton<AdManager>
{
    //--------------------------------------------------------------------------
    public new void Init()
    {
        MonoBehaviourSingleton<UnityAds>.instance.InitAds();
    }

    //--------------------------------------------------------------------------
    public void ShowInterstitial(Action<int> finish)
    {
        MonoBehaviourSingleton<GoogleAdmob>.instance.ShowInterstitial(finish);
    }

    //--------------------------------------------------------------------------
    // result: 1 when the video was watched to its reward, else 0
    public void ShowRewardVideo(AdsType adsType, Action<int> result)
    {
        if (MonoBehaviourSingleton<UnityAds>.instance.CheckReady(adsType))
        {
            MonoBehaviourSingleton<UnityAds>.instance.ShowRewardedAd(adsType, result);
            return;
        }

        // GoogleAdmob answers ready 0 when the video fails to load and then never closes it
        MonoBehaviourSingleton<GoogleAdmob>.instance.ShowRewardBasedVideo(adsType, (int ready) =>
        {
            if (ready == 0)
                result(0);
        }, result);
    }
}
