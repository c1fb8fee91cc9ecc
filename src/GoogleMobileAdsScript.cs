using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Google Mobile Ads for CanvasUI: the rewarded video behind btVideo and the interstitial shown on
/// Home. Each request loads its ad and shows it once it has loaded.
/// </summary>
public class GoogleMobileAdsScript : MonoBehaviour
{
    public static GoogleMobileAdsScript googleMobileAdsScript;
    // Placeholders, as CanvasUI's gameId is.
    private string rewardedVideoId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
    private string interstitialId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    void Start()
    {
        googleMobileAdsScript = this;
    }

    /// <summary>
    /// A reward pays through canvasUI.IsReward, a failed load calls IsFail and a close IsLeft.
    /// </summary>
    public void RequestRewardedVideo(CanvasUI canvasUI)
    {
        RewardedAd rewardedAd = new RewardedAd(rewardedVideoId);
        rewardedAd.OnAdLoaded += (sender, args) => rewardedAd.Show();
        rewardedAd.OnAdFailedToLoad += (sender, args) => canvasUI.IsFail(args.Message);
        rewardedAd.OnUserEarnedReward += (sender, args) => canvasUI.IsReward();
        rewardedAd.OnAdClosed += (sender, args) => canvasUI.IsLeft();
        rewardedAd.LoadAd(new AdRequest.Builder().Build());
    }

    public void RequestInterstitial()
    {
        InterstitialAd interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdLoaded += (sender, args) => interstitial.Show();
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }
}
