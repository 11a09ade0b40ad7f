/*
 * Shows one button per pack of the current mode and opens the level page for a tapped pack.
 * ReInitialize takes the pack count from GamePlay's level list, so GamePlay.SetMode must have run
 * first. Update reads the queued taps: the back button returns to MainPage, and a tap on an open
 * pack hands that pack's index to LevelPage before switching to it. Draw and the hit test both
 * read the level reached in MainPage.LevelNumber. That value decides which packs are shaded and
 * locked, and how many levels of each show as done.
 */
namespace Shared
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input.Touch;

    /// <summary>
    /// The packs of the chosen mode, 60 levels each; a pack opens once the one before it is done.
    /// </summary>
    sealed class CastleScreen : GameScreen
    {
        /// <summary>
        /// The same object is returned by Instance on every use, so pack state lives as long as the
        /// game.
        /// </summary>
        private static CastleScreen castleScreen;
        private int packCount;

        private CastleScreen()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = true;
            myGestureType = GestureType.Tap;
        }

        public static CastleScreen Instance
        {
            get
            {
                if (castleScreen == null)
                    castleScreen = new CastleScreen();
                return castleScreen;
            }
        }

        public override void ReInitialize()
        {
            // The division rounds up. 130 levels give (130 + 59) / 60 = 3 packs, the last one
            // short. No levels give 0 packs, and then no buttons are drawn or tested.
            packCount = (GamePlay.Instance.valid_levels.Count + 59) / 60;
            base.ReInitialize();
        }

        private Rectangle PackButton(int pack)
        {
            // Buttons stack 110 units apart in virtual-screen space: pack 0 spans y 200 to 290 and
            // pack 1 spans y 310 to 400. Update's hit test and Draw both use this rectangle, so
            // they always agree.
            return new Rectangle(90, 200 + pack * 110, 300, 90);
        }

        private bool IsPackOpen(int pack)
        {
            // LevelNumber is the level reached in the mode, counted from 1, so pack p opens once
            // that level is above p * 60. With 61 reached, packs 0 and 1 are open and pack 2 is
            // still locked.
            return MainPage.LevelNumber[GamePlay.Instance.modeNumber] > pack * 60;
        }

        public override void Update(GameTime gameTime)
        {
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                // Non-tap gestures and taps for which isClickOnAdd holds are dropped, so a tap on
                // the bottom ad never reaches the buttons.
                if (gesture.GestureType != GestureType.Tap || screenManager.isClickOnAdd())
                    continue;
                // Returning here stops reading gestures for this frame and skips base.Update.
                if (screenManager.checkPoints(new Rectangle(15, 723, 70, 70)))
                {
                    AudioManager.PlaySound("click");
                    screenManager.setCurrentScreen(MainPage.Instance);
                    return;
                }
                for (int i = 0; i < packCount; i++)
                {
                    // A tap on a locked pack falls through and does nothing.
                    if (screenManager.checkPoints(PackButton(i)) && IsPackOpen(i))
                    {
                        AudioManager.PlaySound("click");
                        // The index is set before the switch, so LevelPage already has it when the
                        // screen changes.
                        LevelPage.Instance.pack = i;
                        screenManager.setCurrentScreen(LevelPage.Instance);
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
            string title = game.modeString;
            spriteBatch.DrawString(gameFont, title, new Vector2((Device_Width - 0.7f * gameFont.MeasureString(title).X) / 2, 90), game._fontColor, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);
            // Levels done is the reached level minus one. With 75 reached that is 74: pack 0 shows
            // 60/60, pack 1 shows min(60, 74 - 60) = 14, and pack 2 is clamped up to 0.
            int reached = MainPage.LevelNumber[game.modeNumber] - 1;
            for (int i = 0; i < packCount; i++)
            {
                Rectangle button = PackButton(i);
                // The last pack may be short: with 130 levels, pack 2 holds min(60, 130 - 120) =
                // 10.
                int levels = Math.Min(60, game.valid_levels.Count - i * 60);
                int done = Math.Max(0, Math.Min(levels, reached - i * 60));
                // The label is the first loaded word, with "Pack" used while the word list is
                // empty.
                string text = (wordsList.Count > 0 ? wordsList[0] : "Pack") + " " + (i + 1) + "   " + done + "/" + levels;
                spriteBatch.Draw(game._assets[21], button, Color.White);
                spriteBatch.DrawString(gameFont, text, new Vector2(button.X + (button.Width - 0.45f * gameFont.MeasureString(text).X) / 2, button.Y + 30), Color.White, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
                // A locked pack is dimmed with half-black and gets a lock icon near its right
                // edge.
                if (!IsPackOpen(i))
                {
                    spriteBatch.Draw(screenManager.blank, button, Color.Black * 0.5f);
                    spriteBatch.Draw(LevelPage.Instance._levelPage, new Rectangle(button.Right - 40, button.Y + 20, 36, 40), game._sprites["lock"]._source, Color.White);
                }
            }
            spriteBatch.Draw(MainPage.Instance._images, new Rectangle(15, 723, 70, 70), game._sprites["game_btn_back"]._source, Color.White);
            base.Draw(gameTime);
        }
    }
}
