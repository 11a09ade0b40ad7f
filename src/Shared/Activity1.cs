/*
 * Hosts the game on Android: on creation it records the first instance in a static field, builds
 * the database, sets the game's view as the content and runs it, then requests immersive full
 * screen. Full screen is requested again on start, resume and dialog cancel. The activity also
 * acts as the listener for AdMob rewarded video and for the ironSource rewarded video, offerwall,
 * interstitial and banner callbacks. Only the reward and close events reach the game, through
 * ScreenManager._instance, and the other callbacks take no action.
 */
using Android.App;
using Microsoft.Xna.Framework;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Gms.Ads;
using Android.Gms.Ads.Reward;
using DBHelper;
using Com.Ironsource.Mediationsdk.Sdk;
using Com.Ironsource.Mediationsdk;
using Com.Ironsource.Mediationsdk.Integration;
using Com.Ironsource.Mediationsdk.Logger;
using Com.Ironsource.Mediationsdk.Model;

namespace Shared
{
    /// <summary>
    /// SingleInstance keeps this activity alone in its own task. Listing the keyboard, orientation
    /// and screen size changes means the activity handles those itself instead of being destroyed
    /// and rebuilt, so the running game is not recreated.
    /// </summary>
    [Activity(Label = "Let Me Roll", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/Theme.Splash", AlwaysRetainTaskState = true, LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class Activity1 : AndroidGameActivity, IDialogInterfaceOnCancelListener, IRewardedVideoAdListener, IRewardedVideoListener, IOfferwallListener, IInterstitialListener, IBannerListener
    {
        /// <summary>
        /// Set only by the first OnCreate and never replaced, so any later instance leaves it
        /// pointing at the first.
        /// </summary>
        internal static Activity1 _instance;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (Activity1._instance == null)
            {
                Activity1._instance = this;
            }

            // Create your application here
            DBHelper.DatabaseHelperClass _DataHelper = new DBHelper.DatabaseHelperClass();
            // Runs before the game object is created and started, so the database exists by the
            // time Start runs.
            _DataHelper.CreateDatabase();

            Start game = new Start();
            // The game's service container supplies the Android view it renders into, and that
            // view is made the activity's content before Run starts the game.
            SetContentView((View)game.Services.GetService(typeof(View)));
            game.Run();

            
            Do_full_screen();

        }
        public void Do_full_screen()
        {
            // Starts from the current flags and ORs the four in, so flags already set are kept;
            // calling it when all four are present changes nothing.
            int uiOptions = (int)Window.DecorView.SystemUiVisibility;

            uiOptions |= (int)SystemUiFlags.LowProfile;
            uiOptions |= (int)SystemUiFlags.Fullscreen;
            uiOptions |= (int)SystemUiFlags.HideNavigation;
            uiOptions |= (int)SystemUiFlags.ImmersiveSticky;

            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
        }
        protected override void OnResume()
        {
            Do_full_screen();
            base.OnResume();
        }
        protected override void OnStart()
        {
            Do_full_screen();
            base.OnStart();
        }
        /// <summary>
        /// Called when a dialog this activity listens to is cancelled, putting full screen back
        /// once the dialog is gone.
        /// </summary>
        public void OnCancel(IDialogInterface dialog)
        {
            Do_full_screen();
        }
        /// <summary>
        /// AdMob reward callback. The reward item's type and amount are not read, and the payout
        /// goes through the same Reward_User call as the ironSource OnRewardedVideoAdRewarded.
        /// </summary>
        public void OnRewarded(IRewardItem reward)
        {
            ScreenManager._instance.Reward_User();
        }


        public void OnRewardedVideoAdClosed()
        {
            ScreenManager._instance.CloseVideo();
        }

        public void OnRewardedVideoAdFailedToLoad(int errorCode)
        {

        }

        public void OnRewardedVideoAdLeftApplication()
        {
        }

        public void OnRewardedVideoAdLoaded()
        {
        }

        public void OnRewardedVideoAdOpened()
        {

        }

        public void OnRewardedVideoStarted()
        {

        }

        public void OnBannerAdClicked()
        {
            
        }

        public void OnBannerAdLeftApplication()
        {
        }

        public void OnBannerAdLoaded()
        {
        }

        public void OnBannerAdLoadFailed(IronSourceError p0)
        {
        }

        public void OnBannerAdScreenDismissed()
        {
        }

        public void OnBannerAdScreenPresented()
        {
        }

        public void OnInterstitialAdClicked()
        {
        }

        public void OnInterstitialAdClosed()
        {
        }

        public void OnInterstitialAdLoadFailed(IronSourceError p0)
        {
        }

        public void OnInterstitialAdOpened()
        {
        }

        public void OnInterstitialAdReady()
        {
        }

        public void OnInterstitialAdShowFailed(IronSourceError p0)
        {
        }

        public void OnInterstitialAdShowSucceeded()
        {
        }

        /// <summary>
        /// None of the three arguments are read, and the method always returns true.
        /// </summary>
        public bool OnOfferwallAdCredited(int p0, int p1, bool p2)
        {
            return true;
        }

        public void OnOfferwallAvailable(bool available)
        {
        }

        public void OnOfferwallClosed()
        {
        }

        public void OnOfferwallOpened()
        {
        }

        public void OnOfferwallShowFailed(IronSourceError p0)
        {
        }

        public void OnGetOfferwallCreditsFailed(IronSourceError p0)
        {
        }

        public void OnRewardedVideoAdClicked(Placement placement)
        {
        }

        public void OnRewardedVideoAdEnded()
        {
        }

        /// <summary>
        /// ironSource reward callback; the placement is not read.
        /// </summary>
        public void OnRewardedVideoAdRewarded(Placement p0)
        {
            ScreenManager._instance.Reward_User();
        }

        public void OnRewardedVideoAdShowFailed(IronSourceError error)
        {
        }

        public void OnRewardedVideoAdStarted()
        {
        }

        public void OnRewardedVideoAvailabilityChanged(bool available)
        {
        }
    }

}
