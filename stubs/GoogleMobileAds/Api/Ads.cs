// Stand-in for the Google Mobile Ads plugin's API types that the game uses but does not hold:
// loads succeed at once and a shown ad runs to its end. No ad server is reached. Only a test
// sets failToLoad.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
        /// <summary>Makes every load fail, for a test.</summary>
        public static bool failToLoad;
        readonly string adUnitId;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            if (failToLoad)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                return;
            }
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Show()
        {
            Debug.Log(GetType().Name + " shown: " + adUnitId);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardedAd : InterstitialAd
    {
        public RewardedAd(string adUnitId) : base(adUnitId)
        {
        }

        public event EventHandler<Reward> OnUserEarnedReward;

        /// <summary>The video runs to its end, so the reward comes before the close.</summary>
        public override void Show()
        {
            OnUserEarnedReward?.Invoke(this, new Reward());
            base.Show();
        }
    }
}
