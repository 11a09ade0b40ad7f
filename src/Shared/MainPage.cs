/*
 * Shows the mode menu and owns the saved progress that other screens read and write through its
 * static members. GetCScoreList loads every saved name/value pair into _new_info_list and parses
 * settings, coins, reached levels and mode unlocks from it. The write methods update that cache
 * and the database together. Update reads taps: an unlocked mode is set on GamePlay before moving
 * to CastleScreen, a locked one opens the rate prompt, and the bottom buttons flip sound or music
 * or open the shop. Draw paints the same rectangles that Update hit-tests, so the two must change
 * together.
 */
namespace Shared
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input.Touch;
    using Shared.Helpers;

    /// <summary>
    /// The main page: the six modes with their lock state, the coins, the sound and music switches
    /// and the way to the shop. It also holds the saved progress every screen reads and writes.
    /// </summary>
    sealed class MainPage : GameScreen
    {
        /// <summary>
        /// The order sets the mode number, which indexes LevelNumber and is_mode_unlock. Each name
        /// is also the saved key of that mode's unlock flag and, after "level_", of its reached
        /// level.
        /// </summary>
        public static readonly string[] modes = { "Classic", "Star", "Rotation", "Moving", "Portal", "Combine" };

        /// <summary>Saved names of the values UpdateInfo stores, by the index its callers pass.</summary>
        private static readonly string[] infoNames = { "sound", "music", "coins", "reviewed", "launch_count", "language", "selected_ball" };

        public static int TotalCoins;
        /// <summary>
        /// Levels completed across all modes, as summed by storeLevelAndTotalScore and saved under
        /// "total_score".
        /// </summary>
        public static int BestScore;
        public static int selected_ball;
        /// <summary>The highest level reached in each mode, by mode number; level 1 is always open.</summary>
        public static int[] LevelNumber = { 1, 1, 1, 1, 1, 1 };
        /// <summary>0 sound on/off, 1 music on/off (0 is on), 2 reviewed (1 once rated), 3 launch count.</summary>
        public static int[] settingArray = new int[4];
        /// <summary>
        /// Mode 0 is always unlocked; the other modes follow their saved flags.
        /// </summary>
        public static bool[] is_mode_unlock = new bool[6];
        /// <summary>Every saved "info" entry by name: owned balls ("ball_N"), mode unlocks.</summary>
        public static Dictionary<string, string> _new_info_list = new Dictionary<string, string>();
        public static Random ran = new Random();

        public Texture2D _images;

        private static MainPage mainPage;
        /// <summary>
        /// Every read and write of saved progress in this class goes through this one helper.
        /// </summary>
        private static readonly DBHelper.DatabaseHelperClass database = new DBHelper.DatabaseHelperClass();

        /// <summary>
        /// Private, so the single instance comes from Instance.
        /// </summary>
        private MainPage()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = true;
            myGestureType = GestureType.Tap;
        }

        public static MainPage Instance
        {
            get
            {
                if (mainPage == null)
                    mainPage = new MainPage();
                return mainPage;
            }
        }

        public string _soundString
        {
            // 0 means on. The returned names are sprite keys that Draw looks up.
            get { return settingArray[0] == 0 ? "btn-sound-on" : "btn-sound-off"; }
        }

        public string _musicString
        {
            get { return settingArray[1] == 0 ? "btn-music-on" : "btn-music-off"; }
        }

        /// <summary>Reads the saved progress into the static state.</summary>
        public static void GetCScoreList()
        {
            // This replaces the whole cached set, so later ReadInt calls see only what the
            // database returned.
            _new_info_list = database.GetAllInfo();
            settingArray[0] = ReadInt("sound");
            settingArray[1] = ReadInt("music");
            settingArray[2] = ReadInt("reviewed");
            settingArray[3] = ReadInt("launch_count");
            TotalCoins = ReadInt("coins");
            selected_ball = ReadInt("selected_ball");
            BestScore = ReadInt("total_score");
            for (int i = 0; i < modes.Length; i++)
            {
                // Never below 1, so a mode with no saved level still opens level 1.
                LevelNumber[i] = Math.Max(1, ReadInt("level_" + modes[i]));
                // Modes other than 0 unlock only when the value saved under the mode's own name is
                // exactly "true".
                is_mode_unlock[i] = i == 0 || (_new_info_list.ContainsKey(modes[i]) && _new_info_list[modes[i]] == "true");
            }
        }

        private static int ReadInt(string name)
        {
            string value;
            int number;
            // A missing name and a value that isn't an integer both read as 0.
            return _new_info_list.TryGetValue(name, out value) && int.TryParse(value, out number) ? number : 0;
        }

        /// <summary>Stores the value UpdateInfo's callers name by index (2 coins, 3 reviewed, 4 launch count, 6 selected ball...).</summary>
        public void UpdateInfo(int index, string value)
        {
            // The cache and the database are written together, so reads through _new_info_list
            // match what is saved. infoNames has seven entries, so an index above 6 throws.
            _new_info_list[infoNames[index]] = value;
            database.UpdateNewInfo(infoNames[index], value);
        }

        public void AddNewInfo(string name, string value)
        {
            _new_info_list[name] = value;
            database.UpdateNewInfo(name, value);
        }

        /// <summary>Keeps the level's best stars and moves.</summary>
        public static void storeStarAndLevelScore(string mode, int level, int stars)
        {
            // The move count is read from GamePlay at call time, so this must run before that
            // count changes for another level.
            database.StoreLevelScore(mode, level, stars, GamePlay.Instance.moves);
        }

        /// <summary>Stores the level reached in the mode and the levels completed in all modes.</summary>
        public static void storeLevelAndTotalScore(string mode, int modeNumber)
        {
            BestScore = 0;
            for (int i = 0; i < LevelNumber.Length; i++)
                BestScore += LevelNumber[i] - 1;
            // mode builds the key and modeNumber picks the value, so both must name the same mode.
            database.UpdateNewInfo("level_" + mode, LevelNumber[modeNumber] + "");
            database.UpdateNewInfo("total_score", BestScore + "");
            _new_info_list["level_" + mode] = LevelNumber[modeNumber] + "";
        }

        public static DBHelper.LevelScore GetLevelScore(string mode, int level)
        {
            return database.GetLevelScore(mode, level);
        }

        /// <summary>Switch 3 is the sound, 4 the music; value -1 flips it, 0 turns it on, 1 off.</summary>
        public void UpdateButtons(int button, int value)
        {
            // Any button other than 3 selects the music setting.
            int setting = button == 3 ? 0 : 1;
            // -1 flips between 0 and 1, so on (0) becomes off (1) and back.
            settingArray[setting] = value == -1 ? 1 - settingArray[setting] : value;
            // Setting 0 or 1 is also the infoNames index, so the value is saved as "sound" or
            // "music".
            UpdateInfo(setting, settingArray[setting] + "");
            // Only music takes effect at once; the sound flag is just stored and shown.
            if (setting == 1)
            {
                if (settingArray[1] == 0)
                    AudioManager.PlayBackgroundMusic("bg", true);
                else
                    AudioManager.StopMusic();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            AudioManager.PlayBackgroundMusic("bg", true);
        }

        public override void ReInitialize()
        {
            // Reaching the main page clears GamePlay's summary flag.
            GamePlay.isGameSummaryPage = false;
            base.ReInitialize();
        }

        private Rectangle ModeButton(int i)
        {
            // Two columns 200 pixels apart and rows 110 apart, starting at (60, 260), each 160x60.
            // For example, mode 3 lands at (260, 370).
            return new Rectangle(60 + (i % 2) * 200, 260 + (i / 2) * 110, 160, 60);
        }

        public override void Update(GameTime gameTime)
        {
            // A review unlocks every mode, once.
            if (settingArray[2] == 1 && Array.IndexOf(is_mode_unlock, false) >= 0)
                FeedbackHelper.Default.ReviewReward();

            // All pending gestures are read each frame, and taps on an ad are dropped.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType != GestureType.Tap || screenManager.isClickOnAdd())
                    continue;
                for (int i = 0; i < modes.Length; i++)
                {
                    if (screenManager.checkPoints(ModeButton(i)))
                    {
                        AudioManager.PlaySound("click");
                        if (is_mode_unlock[i])
                        {
                            // The mode is set on GamePlay before CastleScreen becomes current.
                            GamePlay.Instance.SetMode(i);
                            screenManager.setCurrentScreen(CastleScreen.Instance);
                        }
                        else
                        {
                            // Locked modes open with the review reward: the rate prompt is offered.
                            FeedbackHelper.Default.Initialise(screenManager, true);
                        }
                        // Any hit on a mode button, locked or not, stops reading gestures for the
                        // frame.
                        return;
                    }
                }
                // The sound and music switches keep reading gestures and play no click. Only the
                // shop button leaves the screen.
                if (screenManager.checkPoints(new Rectangle(40, 700, 70, 70)))
                    UpdateButtons(3, -1);
                else if (screenManager.checkPoints(new Rectangle(130, 700, 70, 70)))
                    UpdateButtons(4, -1);
                else if (screenManager.checkPoints(new Rectangle(370, 700, 70, 70)))
                {
                    AudioManager.PlaySound("click");
                    screenManager.setCurrentScreen(ItemBuyScreen.Instance);
                    return;
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GamePlay game = GamePlay.Instance;
            spriteBatch.Draw(game._assets[6], new Rectangle(0, 0, Device_Width, Device_Height), Color.White);
            // The title is centred: its width scaled by 0.8 is subtracted from 480 and the rest is
            // halved.
            spriteBatch.DrawString(gameFont, ScreenManager.Game_Name, new Vector2((Device_Width - 0.8f * gameFont.MeasureString(ScreenManager.Game_Name).X) / 2, 120), game._fontColor, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);

            spriteBatch.Draw(game._assets[11], new Vector2(10, 20), Color.White);
            spriteBatch.Draw(game._assets[8], new Vector2(21, 22), Color.White);
            spriteBatch.DrawString(gameFont, TotalCoins + "", new Vector2(70, 20), Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            for (int i = 0; i < modes.Length; i++)
            {
                Rectangle button = ModeButton(i);
                // Localised mode names come from wordsList by index. The English name is used when
                // the list is shorter.
                string name = i < wordsList.Count ? wordsList[i] : modes[i];
                spriteBatch.Draw(game._assets[21], button, Color.White);
                spriteBatch.DrawString(gameFont, name, new Vector2(button.X + (button.Width - 0.45f * gameFont.MeasureString(name).X) / 2, button.Y + 12), Color.White, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                if (!is_mode_unlock[i])
                {
                    spriteBatch.Draw(screenManager.blank, button, Color.Black * 0.5f);
                    // The lock sprite comes from LevelPage's texture and sticks out past the
                    // button's top-right corner, 10 pixels up and 6 to the right.
                    spriteBatch.Draw(LevelPage.Instance._levelPage, new Rectangle(button.Right - 30, button.Y - 10, 36, 40), game._sprites["lock"]._source, Color.White);
                }
            }

            // The sound and music icons follow settingArray through _soundString and _musicString.
            spriteBatch.Draw(_images, new Rectangle(40, 700, 70, 70), game._sprites[_soundString]._source, Color.White);
            spriteBatch.Draw(_images, new Rectangle(130, 700, 70, 70), game._sprites[_musicString]._source, Color.White);
            spriteBatch.Draw(_images, new Rectangle(370, 700, 70, 70), game._sprites["btn-shop"]._source, Color.White);
            base.Draw(gameTime);
        }
    }
}
