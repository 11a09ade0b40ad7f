// Stand-in for Google AdMob (Android.Gms.Ads): no ad network is reachable here. A rewarded video
// is loaded when asked, and showing a loaded one calls the listener's reward and close callbacks.
using System;
using Android.App;
using Android.Gms.Ads.Reward;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Activity activity) { }

        public static IRewardedVideoAd GetRewardedVideoAdInstance(Activity activity)
        {
            return new RewardedVideoAd();
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }
}

namespace Android.Gms.Ads.Reward
{
    public interface IRewardItem { }

    public interface IRewardedVideoAdListener
    {
        void OnRewarded(IRewardItem reward);
        void OnRewardedVideoAdClosed();
        void OnRewardedVideoAdLoaded();
    }

    public interface IRewardedVideoAd
    {
        IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
        bool IsLoaded { get; }
        void LoadAd(string adUnitId, Android.Gms.Ads.AdRequest request);
        void Show();
    }

    class RewardItem : IRewardItem { }

    class RewardedVideoAd : IRewardedVideoAd
    {
        public IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
        public bool IsLoaded { get; private set; }

        public void LoadAd(string adUnitId, Android.Gms.Ads.AdRequest request)
        {
            // Loading succeeds at once and the loaded callback runs inside LoadAd, while the real
            // SDK loads in the background and calls back later.
            IsLoaded = true;
            RewardedVideoAdListener?.OnRewardedVideoAdLoaded();
        }

        public void Show()
        {
            if (!IsLoaded) return;
            IsLoaded = false;
            Console.WriteLine("[ads] rewarded video shown to the end");
            RewardedVideoAdListener?.OnRewarded(new RewardItem());
            RewardedVideoAdListener?.OnRewardedVideoAdClosed();
        }
    }
}
