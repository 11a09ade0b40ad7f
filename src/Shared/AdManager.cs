/*
 * Wraps the ad networks used by the game. CreateAd initializes Google Mobile Ads and IronSource,
 * attaches a bottom-centered IronSource banner and obtains a Google rewarded video instance, with
 * the Activity1 object passed in receiving every listener callback. Interstitials come only from
 * IronSource, while rewarded videos come from either network, tried in the order chosen by the
 * static adPriority. Load and show calls are moved onto the UI thread through
 * activity.RunOnUiThread. CreateAd must run first because the other methods use the activity,
 * reward and layoutBanner fields it fills.
 */
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Widget;
using Android.Views;
using Android.App;
using Com.Ironsource.Mediationsdk;
using Com.Ironsource.Mediationsdk.Integration;
using System.Collections.Generic;
using Com.Ironsource.Adapters.Supersonicads;
using Com.Ironsource.Mediationsdk.Config;
using Android.Gms.Ads.Reward;
using Com.Ironsource.Mediationsdk.Utils;

namespace Shared
{
    public class AdManager
    {
        Activity1 activity;
        public LinearLayout layoutBanner;
        int currentLevel;
        public IRewardedVideoAd reward;
        /// <summary>
        /// Static and shared by all instances. It stays Google, the first enum member, until
        /// AdRequest.AfterRequestVersion sets it, which chooses Unity when the server's second
        /// field is 2.
        /// </summary>
        public static AdPriority adPriority;

        string fullScreenID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        string BannerID = "YOUR_BANNER_AD_UNIT_ID";
        public string rewarded_videoID = "YOUR_REWARDED_AD_UNIT_ID";
        string appId = "YOUR_ADMOB_APP_ID";
        string unity_id = "YOUR_UNITY_GAME_ID";
        string test_device_id = "YOUR_TEST_DEVICE_ID";

        public string YOUR_XAMARIN_FRAMEWORK_VERSION = "9.1.7.0";
        private string APP_KEY = "YOUR_IRONSOURCE_APP_KEY";


        //Ad Priority
       public enum AdPriority
        {
            Google,
            /// <summary>
            /// With Unity, ShowRewardedVideo tries IronSource before Google.
            /// </summary>
            Unity
        }


        private IronSourceBannerLayout mIronSourceBannerLayout;

        public void CreateAd(Activity1 _activity)
        {
            MobileAds.Initialize(_activity);
            // activity is assigned before IronSourceInitialize because that method and
            // CreateBannerAd read the field. The rewarded instance is requested only after
            // MobileAds.Initialize.
            activity = _activity;
            IronSourceInitialize();

            //Initialize reward video ads
            reward = MobileAds.GetRewardedVideoAdInstance(activity);
            // The activity must implement the rewarded video listener interface, so Google load,
            // reward and close events arrive there.
            reward.RewardedVideoAdListener = activity;
        }


        void IronSourceInitialize()
        {

            // Listeners are registered before IronSource.Init, and the banner is created only
            // after Init at the end of this method.
            IronSource.SetRewardedVideoListener(activity);
            IronSource.SetOfferwallListener(activity);
            IronSource.SetInterstitialListener(activity);

            ConfigFile.GetConfigFile().SetPluginData("Xamarin", IronSourceUtils.SDKVersion, YOUR_XAMARIN_FRAMEWORK_VERSION);
            IntegrationHelper.ValidateIntegration(activity);
            SupersonicConfig.ConfigObj.ClientSideCallbacks = true;
            IronSource.Init(activity, APP_KEY);


            CreateBannerAd();
        }

        public void CreateBannerAd()
        {
            // Create Banner
            mIronSourceBannerLayout = IronSource.CreateBanner(activity, ISBannerSize.Banner);

            // Create frame layout for banner
            layoutBanner = new LinearLayout(activity);
            layoutBanner.SetHorizontalGravity(GravityFlags.Center);
            layoutBanner.SetVerticalGravity(GravityFlags.Bottom);

            // Add Banner to your view
            layoutBanner.AddView(mIronSourceBannerLayout);
            // The wrapper fills the whole content area, and its bottom and center-horizontal
            // gravity place the banner at the bottom edge. AddContentView layers it over the view
            // already set on the activity.
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            activity.AddContentView(layoutBanner, layoutParams);

            // Set Banner Listener (implement IBannerListener interface) and load Banner
            mIronSourceBannerLayout.BannerListener = activity;
            // The listener is attached before LoadBanner so that load results reach the activity.
            IronSource.LoadBanner(mIronSourceBannerLayout);

            mIronSourceBannerLayout.Visibility = ViewStates.Visible;
            layoutBanner.Visibility = ViewStates.Visible;
        }


        # region Full Screen

        //Load the Full Screen Ad
        public void LoadInterstitial()
        {
            activity.RunOnUiThread(LoadFullScreenAd);
        }





        void LoadFullScreenAd()
        {
            // Skipping the load when one is ready avoids requesting a second interstitial on top
            // of a cached one.
            if (!IronSource.IsInterstitialReady)
            {
                IronSource.LoadInterstitial();
            }
        }

        public bool Is_Interstitial_Loaded()
        {
            return IronSource.IsInterstitialReady;
        }

        //Show the FullScreen Ad
        public void ShowInterstitialAd(int level)
        {

            // Stored in a field because RunOnUiThread is given a parameterless method.
            currentLevel = level;

            activity.RunOnUiThread(ShowFullScreenAd);
        }


        void ShowFullScreenAd()
        {

            // Shows only on every third level and only when one is cached. Levels 3, 6 and 9
            // qualify, and so does 0. Level 4 gives 4 % 3 = 1 and is skipped.
            if (currentLevel % 3 == 0 && IronSource.IsInterstitialReady)
            {
                IronSource.ShowInterstitial();
            }

 }

        #endregion

        #region reward
        //load the video
        public void LoadRewardAd()
        {
            activity.RunOnUiThread(LoadVideoAd);
        }

        void LoadVideoAd()
        {
            // A load is requested only when no ad is loaded, and the request registers
            // test_device_id as a test device.
            if (!reward.IsLoaded)
                reward.LoadAd(rewarded_videoID, new Android.Gms.Ads.AdRequest.Builder().AddTestDevice(test_device_id).Build());
        }




        //show the video
        public void ShowRewardedVideo()
        {          

            // In Google order the Google video is tried first, then IronSource. In Unity order
            // IronSource is tried first, returning at once if it shows, then Google. When neither
            // network has a video, ScreenManager.free_coins is cleared.
            if (adPriority == AdPriority.Google)
            {
                if (reward.IsLoaded)
                {
                    activity.RunOnUiThread(ShowGoogleVideo);
                }
                else if (IronSource.IsRewardedVideoAvailable)
                {
                    IronSource.ShowRewardedVideo();
                }
                else
                {
                    ScreenManager.free_coins = false;
                }
            }
            else
            {
                if (IronSource.IsRewardedVideoAvailable)
                {
                    IronSource.ShowRewardedVideo();
                    return;
                }

                if (reward.IsLoaded)
                {
                    activity.RunOnUiThread(ShowGoogleVideo);
                }
                else
                {
                    ScreenManager.free_coins = false;
                }
            }
        }

        private void ShowGoogleVideo()
        {
            reward.Show();
        }
        #endregion




        public bool IsRewardLoaded()
        {
            return reward.IsLoaded;
        }
        
        public bool Is_Any_Video_Ad_Available()
        {
            // True if either network can show a video, matching the fallback order used in
            // ShowRewardedVideo.
            return reward.IsLoaded || IronSource.IsRewardedVideoAvailable;
        }

        public void UpdateAds(bool isTopadd, bool isBottomAd)
        {

            // Only isBottomAd decides visibility. Invisible hides the banner but keeps its space
            // in the layout.
            if (isBottomAd)
            {
                layoutBanner.Visibility = ViewStates.Visible;
            }
            else
            {
                layoutBanner.Visibility = ViewStates.Invisible;
            }
        }

        public bool IsAppInstalled(string packageName)
        {
            try
            {
                // GetApplicationInfo throws NameNotFoundException for a package that is not
                // installed, and that becomes false.
                activity.BaseContext.PackageManager.GetApplicationInfo(packageName, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                return false;
            }
        }

        bool isCallable(Intent intent)
        {
            // MatchDefaultOnly limits results to activities that accept the default category, so
            // true means at least one activity can handle the intent as an implicit start.
            IList<ResolveInfo> list = activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
            return list.Count > 0;
        }

    }
}
