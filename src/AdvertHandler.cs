/*
 * Wraps the AdMob manager for banner and interstitial ads. A local flag avoids repeated show or
 * hide calls. Start prepares the interstitials and shows a bottom-centre banner.
 */
using UnityEngine;
using AVAndroidInterface;

public class AdvertHandler : MonoBehaviour
{
    bool bannerShowing;

    // Use this for initialization
    void Start()
    {
        AVAdMobManager.Instance.CreateAdMobInterstitials();
        ShowBanner();
    }

    public void ShowBanner()
    {
        if(!bannerShowing)
        {
            bannerShowing = true;
            AVAdMobManager.Instance.ShowBannerWithConfiguration(AVAdPositionConfiguration.eAdConfigBottomCenter);
        }
    }

    /// <summary>
    /// Hides any visible banner first, then shows one at the new position; unlike ShowBanner, it
    /// always calls the manager.
    /// </summary>
    public void ShowBannerWithConfig(AVAdPositionConfiguration config)
    {
        if(bannerShowing)
        {
            HideBannerAd();
        }

        bannerShowing = true;
        AVAdMobManager.Instance.ShowBannerWithConfiguration(config);
    }

    public void HideBannerAd()
    {
        if(bannerShowing)
        {
            bannerShowing = false;
            AVAdMobManager.Instance.HideBanner();
        }
    }

    /// <summary>
    /// Returns whether an interstitial was actually shown, so the caller can fall back when none is
    /// loaded.
    /// </summary>
    public bool ShowInterstitialAd()
    {
        if (AVAdMobManager.Instance.IsAdMobInterstitialReady())

        {            
            AVAdMobManager.Instance.ShowAbMobIntersitial();
            return true;
        }
        return false;

    }
}
