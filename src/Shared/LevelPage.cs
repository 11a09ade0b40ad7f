/*
 * Shows one pack's levels as a paged grid and starts the level the player taps. A pack spans 60
 * levels and a page 20. LoadPage rebuilds the parallel thumbnails and stars lists from FirstLevel
 * on, and ReInitialize goes back to page 0 each time the screen becomes current. Update drains
 * every pending gesture: a flick turns the page, and a tap hits the back button or an open
 * thumbnail. Draw places thumbnails with the same ButtonPosition grid that Update hit-tests, so
 * taps and pictures line up. Levels above the mode's reached level in MainPage.LevelNumber are
 * drawn locked and can't be opened.
 */
namespace Shared
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input.Touch;

    /// <summary>
    /// The levels of one pack, 20 to a page (a flick turns the page): a thumbnail of each level,
    /// the stars won, and a lock on levels not yet reached.
    /// </summary>
    sealed class LevelPage : GameScreen
    {
        private const int PerPage = 20;
        private static LevelPage levelPage;
        public Texture2D _levelPage;
        public int pack;
        private int page;
        /// <summary>
        /// Entry i of each list is the page's i-th level. LoadPage clears and refills both lists
        /// together, so Draw can read stars[i] for every thumbnail.
        /// </summary>
        private readonly List<SingleLevelDraw> thumbnails = new List<SingleLevelDraw>();
        private readonly List<int> stars = new List<int>();

        /// <summary>
        /// Private, so the only instance comes from Instance. myGestureType stores Tap and Flick
        /// here; TouchPanel receives them only once the screen is current.
        /// </summary>
        private LevelPage()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = true;
            myGestureType = GestureType.Tap | GestureType.Flick;
        }

        public static LevelPage Instance
        {
            get
            {
                if (levelPage == null)
                    levelPage = new LevelPage();
                return levelPage;
            }
        }

        private int FirstLevel
        {
            // Levels are numbered from 1 and each pack holds 60 of them. For example, pack 1, page
            // 2 gives 60 + 40 + 1 = 101.
            get { return pack * 60 + page * PerPage + 1; }
        }

        private int PackLevels
        {
            // The last pack may hold fewer than 60 levels: with 130 valid levels, pack 2 has
            // min(60, 130 - 120) = 10.
            get { return Math.Min(60, GamePlay.Instance.valid_levels.Count - pack * 60); }
        }

        public override void ReInitialize()
        {
            page = 0;
            LoadPage();
            base.ReInitialize();
        }

        private void LoadPage()
        {
            thumbnails.Clear();
            stars.Clear();
            // Only the last page can be short: with 50 levels in the pack, page 2 shows min(20, 50
            // - 40) = 10. A count of zero or less leaves both lists empty.
            int count = Math.Min(PerPage, PackLevels - page * PerPage);
            for (int i = 0; i < count; i++)
            {
                int level = FirstLevel + i;
                var thumbnail = new SingleLevelDraw(level);
                thumbnail.Update(ButtonPosition(i));
                thumbnails.Add(thumbnail);
                DBHelper.LevelScore score = MainPage.GetLevelScore(GamePlay.Instance.modeString, level);
                // A level with no saved score counts as 0 stars.
                stars.Add(score == null ? 0 : score.Stars);
            }
        }

        private static Vector2 ButtonPosition(int i)
        {
            // Four columns 105 pixels apart and rows 110 apart, starting at (40, 150). For
            // example, i = 5 is in column 1, row 1, at (145, 260).
            return new Vector2(40 + (i % 4) * 105, 150 + (i / 4) * 110);
        }

        public void onBackKey()
        {
            screenManager.setCurrentScreen(CastleScreen.Instance);
        }

        public override void Update(GameTime gameTime)
        {
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Flick)
                {
                    // The page count rounds up: 50 levels make (50 + 19) / 20 = 3 pages. A
                    // leftward flick (negative X) moves forward and a rightward one moves back. A
                    // flick past the first or last page is ignored.
                    int pages = (PackLevels + PerPage - 1) / PerPage;
                    int next = page + (gesture.Delta.X < 0 ? 1 : -1);
                    if (next >= 0 && next < pages)
                    {
                        page = next;
                        LoadPage();
                    }
                    continue;
                }
                if (gesture.GestureType != GestureType.Tap || screenManager.isClickOnAdd())
                    continue;
                // This is the same rectangle as the back button drawn in Draw. Returning stops
                // reading gestures for the frame, because the screen has changed.
                if (screenManager.checkPoints(new Rectangle(15, 723, 70, 70)))
                {
                    AudioManager.PlaySound("click");
                    onBackKey();
                    return;
                }
                for (int i = 0; i < thumbnails.Count; i++)
                {
                    Vector2 at = ButtonPosition(i);
                    int level = FirstLevel + i;
                    // A thumbnail opens only if its level is at or below the highest level reached
                    // in the current mode. actual_level is set before the switch, so GamePlay
                    // holds the chosen level when it becomes current.
                    if (screenManager.checkPoints(new Rectangle((int)at.X, (int)at.Y, 80, 80)) && level <= MainPage.LevelNumber[GamePlay.Instance.modeNumber])
                    {
                        AudioManager.PlaySound("click");
                        GamePlay.actual_level = level;
                        screenManager.setCurrentScreen(GamePlay.Instance);
                        return;
                    }
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GamePlay game = GamePlay.Instance;
            spriteBatch.Draw(game._assets[6], new Rectangle(0, 0, Device_Width, Device_Height), Color.White);
            string title = game.modeString + "  " + (wordsList.Count > 0 ? wordsList[0] : "Pack") + " " + (pack + 1);
            // The title is centred by its scaled width: a title 300 pixels wide at scale 0.6
            // starts at (480 - 180) / 2 = 150.
            spriteBatch.DrawString(gameFont, title, new Vector2((Device_Width - 0.6f * gameFont.MeasureString(title).X) / 2, 70), game._fontColor, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);
            for (int i = 0; i < thumbnails.Count; i++)
            {
                Vector2 at = ButtonPosition(i);
                int level = FirstLevel + i;
                thumbnails[i].Draw(spriteBatch);
                spriteBatch.DrawString(gameFont, level + "", at + new Vector2(2, -18), game._fontColor, 0, Vector2.Zero, 0.3f, SpriteEffects.None, 0);
                if (level > MainPage.LevelNumber[game.modeNumber])
                {
                    spriteBatch.Draw(screenManager.blank, new Rectangle((int)at.X, (int)at.Y, 80, 80), Color.Black * 0.6f);
                    spriteBatch.Draw(_levelPage, new Rectangle((int)at.X + 22, (int)at.Y + 20, 36, 40), game._sprites["lock"]._source, Color.White);
                }
                for (int s = 0; s < 3; s++)
                    spriteBatch.Draw(_levelPage, new Rectangle((int)at.X + 4 + s * 26, (int)at.Y + 84, 22, 22), game._sprites[s < stars[i] ? "star1" : "star0"]._source, Color.White);
            }
            spriteBatch.Draw(MainPage.Instance._images, new Rectangle(15, 723, 70, 70), game._sprites["game_btn_back"]._source, Color.White);
            base.Draw(gameTime);
        }
    }
}
