/*
 * Wraps Unity Ads for a character trial placement and two end-of-game placements. InitAds
 * initializes the SDK with the game ID. CheckReady and ShowRewardedAd map an AdsType to a
 * placement name. ShowRewardedAd keeps the caller's callback and either shows the ad or reports 0
 * at once when it is not ready. HandleShowResult reports 1 only for a finished ad, and 0 for a
 * skipped or failed one.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviourSingleton<UnityAds>
{
    /// <summary>
    /// Only the latest callback is kept, so a second ShowRewardedAd before the first result arrives
    /// replaces it.
    /// </summary>
    Action<int> showAdsEnd;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void InitAds()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    public bool CheckReady(AdsType adsType)
    {
        string placementName = "";
        if (adsType == AdsType.gameCharacterTry)
            placementName = "Character_Trial";
        else if (adsType == AdsType.gameendSkip)
            placementName = "Interstitial01";
        else if (adsType == AdsType.gameendDouble)
            placementName = "GameEndDouble";

        return Advertisement.IsReady(placementName);
    }

    public void ShowRewardedAd(AdsType adsType, Action<int> result)
    {
        showAdsEnd = result;

        string placementName = "";
        if (adsType == AdsType.gameCharacterTry)
            placementName = "Character_Trial";
        else if (adsType == AdsType.gameendSkip)
            placementName = "Interstitial01";
        else if (adsType == AdsType.gameendDouble)
            placementName = "GameEndDouble";

        if (Advertisement.IsReady(placementName))
        {
            // The SDK calls HandleShowResult with the outcome once the ad closes.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(placementName, options);
        }
        else
        {
            if (showAdsEnd != null)
                showAdsEnd(0);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Any result value not listed here invokes no callback.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (showAdsEnd != null)
                    showAdsEnd(1);

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (showAdsEnd != null)
                    showAdsEnd(0);

                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                if (showAdsEnd != null)
                    showAdsEnd(0);

                break;
        }
    }
}
