// Stand-in for the ironSource mediation SDK (Com.Ironsource.*): no ad network is reachable here.
// Interstitials load when asked and only report what they would show; the banner reports its
// visibility; no ironSource rewarded video is ever available.
using System;
using Android.App;
using Android.Views;
using Com.Ironsource.Mediationsdk.Logger;
using Com.Ironsource.Mediationsdk.Model;
using Com.Ironsource.Mediationsdk.Sdk;

namespace Com.Ironsource.Mediationsdk
{
    public static class IronSource
    {
        static IInterstitialListener interstitialListener;

        public static bool IsInterstitialReady { get; private set; }
        /// <summary>
        /// No rewarded video is ever available in this stub, and ShowRewardedVideo does nothing,
        /// whereas the real SDK reports availability once a video has loaded.
        /// </summary>
        public static bool IsRewardedVideoAvailable => false;

        public static void SetRewardedVideoListener(IRewardedVideoListener listener) { }
        public static void SetOfferwallListener(IOfferwallListener listener) { }
        public static void SetInterstitialListener(IInterstitialListener listener) { interstitialListener = listener; }
        public static void Init(Activity activity, string appKey) { }

        public static IronSourceBannerLayout CreateBanner(Activity activity, ISBannerSize size)
        {
            return new IronSourceBannerLayout();
        }

        public static void LoadBanner(IronSourceBannerLayout banner)
        {
            banner.BannerListener?.OnBannerAdLoaded();
        }

        public static void LoadInterstitial()
        {
            // The interstitial becomes ready at once, and OnInterstitialAdReady runs inside this
            // call, unlike the real SDK, which loads in the background.
            IsInterstitialReady = true;
            interstitialListener?.OnInterstitialAdReady();
        }

        public static void ShowInterstitial()
        {
            if (!IsInterstitialReady) return;
            IsInterstitialReady = false;
            Console.WriteLine("[ads] interstitial would be shown here");
            // Closing is reported straight away with nothing displayed, whereas the real ad closes
            // only when the user dismisses it.
            interstitialListener?.OnInterstitialAdClosed();
        }

        public static void ShowRewardedVideo() { }
    }

    public class ISBannerSize
    {
        public static readonly ISBannerSize Banner = new ISBannerSize();
    }

    public class IronSourceBannerLayout : View
    {
        public IBannerListener BannerListener { get; set; }
    }
}

namespace Com.Ironsource.Mediationsdk.Sdk
{
    public interface IRewardedVideoListener { }

    public interface IOfferwallListener { }

    public interface IInterstitialListener
    {
        void OnInterstitialAdReady();
        void OnInterstitialAdClosed();
    }

    public interface IBannerListener
    {
        void OnBannerAdLoaded();
    }
}

namespace Com.Ironsource.Mediationsdk.Logger
{
    public class IronSourceError { }
}

namespace Com.Ironsource.Mediationsdk.Model
{
    public class Placement { }
}

namespace Com.Ironsource.Mediationsdk.Integration
{
    public static class IntegrationHelper
    {
        public static void ValidateIntegration(Activity activity) { }
    }
}

namespace Com.Ironsource.Mediationsdk.Config
{
    public class ConfigFile
    {
        static readonly ConfigFile instance = new ConfigFile();
        public static ConfigFile GetConfigFile() { return instance; }
        public void SetPluginData(string plugin, string pluginVersion, string frameworkVersion) { }
    }
}

namespace Com.Ironsource.Mediationsdk.Utils
{
    public static class IronSourceUtils
    {
        public const string SDKVersion = "stand-in";
    }
}

namespace Com.Ironsource.Adapters.Supersonicads
{
    public class SupersonicConfig
    {
        public static readonly SupersonicConfig ConfigObj = new SupersonicConfig();
        public bool ClientSideCallbacks { get; set; }
    }
}
