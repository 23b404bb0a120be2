// Plain stand-in for the mobile ads SDK: every load fills at once, unless a test asks for no fill, and an ad is
// "shown" by printing it. No network, no real ads.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public enum AdSize { Banner }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Ad
    {
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected bool loaded;

        public bool IsLoaded() => loaded;

        // Fills the ad, or, while noFill lasts, raises OnAdFailedToLoad instead.
        protected bool Fill(ref int noFill)
        {
            bool filled = noFill <= 0;
            loaded = filled;
            if (!filled)
            {
                noFill--;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
            }
            return filled;
        }
    }

    public class BannerView : Ad
    {
        // Set by a test: how many of the coming loads find no ad.
        public static int noFill;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            if (Fill(ref noFill))
                Console.WriteLine("Ad: banner at the bottom");
        }
    }

    public class InterstitialAd : Ad
    {
        public static int noFill;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => Fill(ref noFill);

        public void Show()
        {
            loaded = false;
            Console.WriteLine("Ad: interstitial");
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static int noFill;
        public static RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        public event EventHandler OnAdLoaded, OnAdRewarded, OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (Fill(ref noFill))
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("Ad: rewarded video");
            OnAdRewarded?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
