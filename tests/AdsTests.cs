/*
 * Drives the ad flows through the console host. Level one starts at 250 gold, so 550 shows that
 * the 300 reward was paid. Static ad flags and the saved useUnity setting choose the path, and
 * they are reset in finally blocks so that later tests start from the default path.
 */
using GoogleMobileAds.Api;
using Xunit;

/// <summary>The rewarded video, the Home interstitial and the Unity Ads path.</summary>
public class AdsTests : HostTest
{
    [Fact]
    public void TheVideoPaysItsRewardOnceAndAFailedLoadPaysNothing()
    {
        Start();
        Run("click btLevel1");
        Assert.Contains("log: RewardedAd shown", Run("click btVideo"));
        Assert.Equal("550", ui.txtGold.text);
        Assert.False(ui.btVideo.gameObject.activeSelf);
        Assert.Contains("log: InterstitialAd shown", Run("click btHome"));

        // The flag is static, so it is cleared in finally even when an assertion fails. While it
        // is set, the video still hides its button but the gold stays at 250.
        InterstitialAd.failToLoad = true;
        try
        {
            Run("click btLevel1", "click btVideo");
            Assert.Equal("250", ui.txtGold.text);
            Assert.False(ui.btVideo.gameObject.activeSelf);
        }
        finally
        {
            InterstitialAd.failToLoad = false;
        }
    }

    [Fact]
    public void UnityAdsShowOnlyOnceInitializedAndAFinishedOnePays()
    {
        Start();
        Run("click btLevel1");
        ui.ShowAd("rewardedVideo");
        Assert.Equal("250", ui.txtGold.text);

        Set("useUnity", true);
        try
        {
            // A new Program reads the settings again, so useUnity takes effect only from here. The
            // 0.1 s wait lets the Unity path initialize before it will show an ad.
            host = new Program(folder);
            Assert.Contains("log: Unity ad shown: video", Run("wait 0.1"));
            Run("click btLevel1");
            ui.ShowAd("rewardedVideo");
            Assert.Equal("550", ui.txtGold.text);
        }
        finally
        {
            Set("useUnity", false);
        }
    }
}
