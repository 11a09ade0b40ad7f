/*
 * Drives the one running game shared by the "game" collection, tapping the 480x800 window and
 * reading state back on the game loop. Tests set the counters they rely on, such as coins and
 * settingArray entries, and several prove a value was stored by overwriting it in memory and
 * expecting MainPage.GetCScoreList to bring it back.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Android.App;
using Shared;
using Shared.Helpers;
using Xunit;

namespace Game.Tests
{
    /// <summary>Coins, the shop, the rewarded video, the rate prompt and the ad server, through their stand-ins.</summary>
    [Collection("game")]
    public class CoinTests
    {
        private readonly GameFixture game;

        public CoinTests(GameFixture fixture)
        {
            game = fixture;
            // Shown is emptied so the title checks see only the alerts raised by the current test.
            game.Run(() => { AlertDialog.Shown.Clear(); ScreenManager._instance.setCurrentScreen(MainPage.Instance); });
        }

        [Fact]
        public void The_version_check_sets_priority_refresh_and_internet_from_the_ad_server()
        {
            game.WaitUntil(() => ScreenManager._instance.IsInternetAvailable);
            Assert.True(game.Get(() => ScreenManager.isNewVersionAvailable));
            Assert.Equal(120, game.Get(() => ScreenManager._instance.banner_ad_refresh_count));
            Assert.Equal(AdManager.AdPriority.Unity, game.Get(() => AdManager.adPriority));
        }

        [Fact]
        public void The_gift_box_plays_a_video_for_ten_coins_and_without_one_opens_the_message_box()
        {
            game.OpenLevel(0, 1);
            // Waits up to 10 seconds for a rewarded video to be loaded and done loading before the
            // tap.
            game.WaitUntil(() => ScreenManager._instance.IsRewardLoaded() && !ScreenManager._instance.can_load_reward_video, 10);
            int coins = game.Get(() => MainPage.TotalCoins);
            game.Tap(50, 695);
            game.WaitUntil(() => MainPage.TotalCoins == coins + 10);
            Assert.False(game.Get(() => ScreenManager.free_coins));
            // Zeroing the total and calling GetCScoreList must give back coins + 10, so the
            // 10-coin reward was stored and not only held in memory.
            game.Run(() => { MainPage.TotalCoins = 0; MainPage.GetCScoreList(); });
            Assert.Equal(coins + 10, game.Get(() => MainPage.TotalCoins));

            // Tapped again at once, with no wait for another video, the gift box must open
            // MessageBox.
            game.Tap(50, 695);
            Assert.Same(MessageBox.Instance, game.Get(() => ScreenManager.updateableGameScreen));
        }

        [Fact]
        public void A_ball_is_bought_with_coins_and_selected_and_too_few_coins_bring_the_alert()
        {
            game.Tap(405, 735);
            Assert.Same(ItemBuyScreen.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            // With 20 coins the first ball is refused; with 40 it is bought and 10 remain, so it
            // costs 30.
            game.Run(() => MainPage.TotalCoins = 20);
            game.Tap(237, 225);
            Assert.Contains(game.Get(() => AlertDialog.Shown.ToList()), d => d.Title == "Not Enough Coins");

            game.Run(() => MainPage.TotalCoins = 40);
            game.Tap(237, 225);
            game.Tap(305, 505);
            Assert.True(game.Get(() => MainPage._new_info_list.ContainsKey("ball_1")));
            Assert.Equal(10, game.Get(() => MainPage.TotalCoins));
            // Tapping the owned ball again must select it without charging: selection 1 and 10
            // coins both survive GetCScoreList.
            game.Tap(237, 225);
            game.Run(() => { MainPage.selected_ball = 0; MainPage.GetCScoreList(); });
            Assert.Equal(1, game.Get(() => MainPage.selected_ball));
            Assert.Equal(10, game.Get(() => MainPage.TotalCoins));

            // A 300-pixel leftward drag, fed as 30 moves of 10 pixels, turns the shop to page 2,
            // read from the private currentPage field.
            game.Drag(400, 400, 100, 400);
            game.WaitForField<int>(ItemBuyScreen.Instance, "currentPage", page => page == 2);
            game.Run(() => MainPage.TotalCoins = 50);
            game.Tap(237, 225);
            game.Tap(305, 505);
            Assert.True(game.Get(() => MainPage._new_info_list.ContainsKey("ball_10")));
        }

        [Fact]
        public void The_tenth_launch_shows_the_rate_popup_and_rating_unlocks_every_mode()
        {
            game.WaitUntil(() => ScreenManager._instance.IsInternetAvailable);
            game.Run(() =>
            {
                // A stored count of 9 makes this Initialise the tenth launch; reading back 10
                // shows the call counted it and saved it.
                MainPage.settingArray[3] = 9;
                FeedbackHelper.Default.Initialise(ScreenManager._instance);
            });
            Assert.Same(RatePopUp.Instance, game.Get(() => ScreenManager.updateableGameScreen));
            game.Run(() => MainPage.GetCScoreList());
            Assert.Equal(10, game.Get(() => MainPage.settingArray[3]));
            game.WaitForField<bool>(RatePopUp.Instance, "can_touch_detect", ready => ready);
            game.Tap(345, 530);
            game.WaitUntil(() => MainPage.is_mode_unlock.All(unlocked => unlocked));
            Assert.Equal(1, game.Get(() => MainPage.settingArray[2]));
            Assert.Contains(game.Get(() => AlertDialog.Shown.ToList()), d => d.Title == "Review Reward");

            // Once rated, a later launch shows no prompt.
            game.WaitUntil(() => ScreenManager.updateableGameScreen != RatePopUp.Instance);
            game.Run(() => FeedbackHelper.Default.Initialise(ScreenManager._instance));
            Assert.NotSame(RatePopUp.Instance, game.Get(() => ScreenManager.updateableGameScreen));
        }
    
        [Fact]
        public void Next_after_the_ninth_level_shows_the_rate_popup_until_the_game_is_rated()
        {
            game.WaitUntil(() => ScreenManager._instance.IsInternetAvailable);
            // The rated flag is cleared because another test in the shared save sets it to 1.
            game.Run(() => MainPage.settingArray[2] = 0);
            game.OpenLevel(0, 9);
            game.Slide(1, 2, 1, 1);
            game.WaitUntil(() => ScreenManager.updateableGameScreen == GameSummary.Instance);
            game.WaitForField<bool>(GameSummary.Instance, "canDetectTouch", ready => ready);
            game.Tap(355, 620);
            game.WaitUntil(() => ScreenManager.updateableGameScreen == RatePopUp.Instance);
            Assert.Equal(10, game.Get(() => GamePlay.actual_level));
        }
    }
}
