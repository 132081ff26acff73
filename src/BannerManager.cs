/*
 * Turns three inspector-set scene objects on or off: a logo, a loading bar and a video banner.
 * Each Show method sets only its own object's active state and leaves the other two as they are.
 */
using UnityEngine;

public class BannerManager : MonoBehaviourSingleton<BannerManager>
{
    [SerializeField]
    private GameObject logo;
    [SerializeField]
    private GameObject loadingBar;
    [SerializeField]
    private GameObject videoBanner;

    //--------------------------------------------------------------------------
    public void ShowLogo(bool enable)
    {
        logo.SetActive(enable);
    }

    //--------------------------------------------------------------------------
    public void ShowLoadingBar(bool enable)
    {
        loadingBar.SetActive(enable);
    }

    //--------------------------------------------------------------------------
    public void ShowVideoBanner(bool enable)
    {
        videoBanner.SetActive(enable);
    }
}
