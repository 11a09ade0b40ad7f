/*
 * Runs a singleton overlay screen that is either a quit confirmation or a pause menu, depending on
 * which screen was faded behind it when ReInitialize ran. ReInitialize resets the click state and
 * starts the panel and button tweens. Update reads taps, marks a chosen button and starts tweens
 * on all five sprites. On a later frame, once the panel's X equals 740, Update acts on that
 * choice. UpdateScale takes a screen number so the same press-and-release counter logic can also
 * drive the summary screen's tween.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Input.Touch;

namespace Shared
{
    sealed class MessageBox : GameScreen
    {
        private Texture2D[] Button = new Texture2D[2];
        /// <summary>
        /// Slot 0 is the panel sprite; slots 1 to 4 are the buttons in the order of the sprite list
        /// used to build them: sound, menu, retry, continue.
        /// </summary>
        private TweenAccesors.TweenTexture2D[] _tweenAnimations = new TweenAccesors.TweenTexture2D[5];
        public Color _temp = new Color(194, 158, 85);
        /// <summary>
        /// Holds -1 while nothing is chosen and 1 to 3 once a menu, retry or continue tap is taken;
        /// the sound button acts at once and is never stored here.
        /// </summary>
        private int clickedButton = 0;
        int[] button = { 5, 8, 10, 6 };
        /// <summary>
        /// Three press counters that UpdateScale steps between 0 and 4, paired by index with the
        /// isClick flags.
        /// </summary>
        public int[] _scale = new int[3];
        public massageState drawMessageOn;
        public bool[] isClick = new bool[3];
        public Color _textColor = Color.White;
        /// <summary>
        /// Static, so the value ReInitialize writes here is visible through the class rather than
        /// one instance.
        /// </summary>
        public static int leftGap;
        private static MessageBox messageBox;
        private TweenAccesors.TweenObject _tweenObject;
        private bool isStart;
        public bool isButtonClicked = false;
        /// <summary>
        /// True when the quit confirmation should be shown instead of the pause menu; it selects
        /// the branch in both Draw and Update.
        /// </summary>
        private bool isExitDialogue;
        int delay;
        /// <summary>
        /// The constructor is private, so the screen is only reached through Instance.
        /// </summary>
        private MessageBox()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = true;
            isServerAddAvailable = true;
            // Update only handles Tap gestures and skips every other gesture it reads.
            myGestureType = GestureType.Tap;
        }
        public static MessageBox Instance
        {
            get
            {
                // Created on first access and reused afterwards, so fields keep their values
                // between showings; ReInitialize resets the ones that matter.
                if (messageBox == null)
                {
                    messageBox = new MessageBox();
                }
                return messageBox;
            }
        }

        public override void Initialize()
        {
            _tweenObject = new TweenAccesors.TweenObject();
            // Panel sprite from asset 22, placed at (500, 400) with a 1.25 scale; ReInitialize
            // resets it to scale 1 before each showing.
            _tweenAnimations[0] = new TweenAccesors.TweenTexture2D(GamePlay.Instance._assets[22], new Vector2(500, 400),
                                                new Vector2(1.25f, 1.25f), 0, Color.White, "");
            string[] buttonSprites = { MainPage.Instance._soundString, "game_btn_menu", "game_btn_retry", "game_btn_continue" };
            for (int i = 0; i < buttonSprites.Length; i++)
            {
                _tweenAnimations[i + 1] = new TweenAccesors.TweenTexture2D(MainPage.Instance._images, new Vector2(110 + GamePlay.Instance._sprites[buttonSprites[i]]._source.Width / 2, 405 + i * 100 + GamePlay.Instance._sprites[buttonSprites[i]]._source.Height / 2),
                                                new Vector2(0, 0), 0, Color.White, buttonSprites[i]);
            }
            base.Initialize();
        }
        /// <summary>
        /// Runs each time the screen is shown, so it plays the popup sound and rebuilds the button
        /// tweens from scratch.
        /// </summary>
        public override void ReInitialize()
        {
            AudioManager.PlaySound("popup");
            // Reaching this box from MainPage means the player is leaving the game, so the quit
            // confirmation is used instead of the pause menu.
            if (ScreenManager.fadedGameScreen == MainPage.Instance)
                isExitDialogue = true;
            else
                isExitDialogue = false;

            for (int i = 0; i < isClick.Length; i++)
            {
                isClick[i] = false;
                _scale[i] = 0;

            }

            isButtonClicked = false;
            leftGap = Device_Width;
            isStart = true;
            // -1 unlocks the tap handling in Update, which ignores menu taps while a choice is
            // pending.
            clickedButton = -1;

            _tweenAnimations[0].setScale(1f, 1f);
            _tweenAnimations[0].setPosition(500f, 400f);
            // Moves the panel tween toward (240, 400), the center column that the button sprites
            // also use.
            screenManager.UpdateBall(_tweenAnimations[0], new Vector2(240, 400), false, true);

            string[] buttonSprites = { MainPage.Instance._soundString, "game_btn_menu", "game_btn_retry", "game_btn_continue" };
            // Each button starts 0.1 later than the one before: delays of 0.5, 0.6, 0.7 and 0.8,
            // so the continue button in slot 4 is the last to reach 0.6 scale.
            float animationDelay = 0.5f;
            for (int i = 0; i < 4; i++)
            {
                // Buttons are stacked 70 pixels apart; for a sprite 60 high, row 2 is centered at
                // y = 270 + 140 + 30 = 440.
                _tweenAnimations[i + 1] = new TweenAccesors.TweenTexture2D(MainPage.Instance._images, new Vector2(240, 270 + i * 70 + GamePlay.Instance._sprites[buttonSprites[i]]._source.Height / 2),
                                                new Vector2(0, 0), 0, Color.White, buttonSprites[i]);
                screenManager.UpdateBlock(_tweenAnimations[i + 1], new Vector2(0.6f, 0.6f), "H", animationDelay, 0.25f);
                animationDelay += 0.1f;
            }
            base.ReInitialize();
        }
        public override void LoadContent()
        {
            base.LoadContent();
        }
        public override void SetAdRectangle()
        {
            // Reserves the full-width strip at the top, 80 pixels high, as the ad area.
            screenManager.adProviderRectangle = new Rectangle(0, 0, Device_Width, 80);
            base.SetAdRectangle();
        }
        public override void Draw(GameTime gameTime)
        {
            // Dims whatever is behind the box to 30 percent brightness.
            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0, Device_Width, Device_Height), Color.Black * 0.7f);
            if (isExitDialogue)
            {
                spriteBatch.Draw(GamePlay.Instance._assets[22], new Vector2((Device_Width - GamePlay.Instance._assets[22].Width) / 2, (Device_Height - GamePlay.Instance._assets[22].Height) / 2), Color.White);

                // Text is centered by taking its measured width times the same 0.4 draw scale; the
                // other labels use their own scales.
                spriteBatch.DrawString(gameFont, "Quit Game?", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("Quit Game?").X) / 2, 227), GamePlay.Instance._fontColor, 0, new Vector2(0f), 0.4f, SpriteEffects.None, 0f);
                spriteBatch.DrawString(gameFont, "Really want to quit the game?", new Vector2((Device_Width - 0.3f * gameFont.MeasureString("Really want to quit the game?").X) / 2, 320), GamePlay.Instance._fontColor, 0, new Vector2(0f), 0.3f, SpriteEffects.None, 0f);

                // The Yes and No buttons sit at y 380 and 460; Update hit-tests the same two
                // rectangles.
                spriteBatch.Draw(GamePlay.Instance._assets[21], new Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 380), Color.White);
                spriteBatch.DrawString(gameFont, "Yes", new Vector2((Device_Width - 0.5f * gameFont.MeasureString("Yes").X) / 2, 385), GamePlay.Instance._fontColor, 0, new Vector2(0f), 0.5f, SpriteEffects.None, 0f);

                spriteBatch.Draw(GamePlay.Instance._assets[21], new Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 460), Color.White);
                spriteBatch.DrawString(gameFont, "No", new Vector2((Device_Width - 0.5f * gameFont.MeasureString("No").X) / 2, 465), GamePlay.Instance._fontColor, 0, new Vector2(0f), 0.5f, SpriteEffects.None, 0f);
            }
            else
            {
                for (int i = 0; i < _tweenAnimations.Length; i++)
                {
                    _tweenAnimations[i].Draw(spriteBatch);
                }
                // The title's X is taken from the panel tween, so it slides together with the
                // panel.
                spriteBatch.DrawString(gameFont, "Game Paused", new Vector2(_tweenAnimations[0].getPosition().X - 78, 235), GamePlay.Instance._fontColor, 0, new Vector2(0f), 0.4f, SpriteEffects.None, 0f);
            }
            base.Draw(gameTime);
        }
        /// <summary>
        /// On each call while a button is pressed, a flagged counter climbs by one up to 4 and then
        /// clears its flag. An unflagged counter falls by one to 0. When the watched index reaches
        /// 0, an elastic tween starts on a fresh tween object.
        /// </summary>
        public void UpdateScale(int screenNumber = 0)
        {
            if (isButtonClicked == true)
            {
                for (int i = 0; i < isClick.Length; i++)
                {
                    if (isClick[i] == true)
                    {

                        // Starting from 0, four calls give 1, 2, 3, then 4; the fourth call also
                        // clears isClick, so the next calls shrink the counter back down.
                        if (_scale[i] + 1 < 4)
                            _scale[i] += 1;
                        else
                        {
                            _scale[i] = 4;
                            isClick[i] = false;
                        }
                    }
                    else
                    {
                        if (_scale[i] - 1 > 0)
                            _scale[i] -= 1;
                        else
                        {
                            _scale[i] = 0;
                            if (screenNumber == 0)
                            {
                                // For screen 0, the loop index (0 to 2) is compared directly with
                                // clickedButton.
                                if (i == clickedButton)
                                {
                                    isButtonClicked = false;
                                    _tweenObject = new TweenAccesors.TweenObject();
                                    _tweenObject.Equation = TweenEngine.TweenEquations.easeInOutElastic;
                                    _tweenObject.Location = new Vector2(0f, 0f);
                                    screenManager.UpdateTween(_tweenObject, 0, 1f, 600f);
                                    isStart = false;
                                }
                            }
                            else if (screenNumber == 1 && i == GameSummary.Instance.buttonClicked)
                            {
                                // Screen 1 watches GameSummary's chosen button instead and drives
                                // GamePlay's shared tween object through the summary screen's
                                // manager.
                                isButtonClicked = false;
                                GamePlay.Instance._tweenObject = new TweenAccesors.TweenObject();
                                GamePlay.Instance._tweenObject.Equation = TweenEngine.TweenEquations.easeInOutElastic;
                                GamePlay.Instance._tweenObject.Location = new Vector2(0f, 0f);
                                GameSummary.Instance.screenManager.UpdateTween(GamePlay.Instance._tweenObject, 0, 1f, 600f);
                            }
                        }
                    }
                }
            }
        }
        public override void Update(GameTime gameTime)
        {
            // The chosen action waits until the panel's X is exactly 740, so it fires on a later
            // frame than the tap, after the exit tweens have moved the panel.
            if (isButtonClicked == true && _tweenAnimations[0].getPosition().X == 740)
            {
                delay = 0;
                // 1 returns to the main page, 2 closes the box and restarts gameplay, and 3 only
                // closes the box; any other value falls through without a screen change.
                switch (clickedButton)
                {
                    case 1:
                        screenManager.swapScreen();
                        screenManager.setCurrentScreen(MainPage.Instance, false, false);
                        break;
                    case 2:
                        screenManager.swapScreen();
                        GamePlay.Instance.ReInitialize();
                        break;

                    case 3:
                        screenManager.swapScreen();
                        break;
                }
                isButtonClicked = false;
            }

            // Reads gestures until none remain. A break leaves any unread gestures for the next
            // frame.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    // A tap inside the ad area stops gesture handling for this frame.
                    if (screenManager.isClickOnAdd())
                        break;
                    else
                    {
                        if (isExitDialogue)
                        {
                            // Yes calls Android's Activity.MoveTaskToBack(true), which sends the
                            // app to the background rather than closing the screen.
                            if (screenManager.checkPoints((new Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 380)), GamePlay.Instance._assets[21].Width, GamePlay.Instance._assets[21].Height))
                            {
                                Game.Activity.MoveTaskToBack(true);
                                break;
                            }
                            if (screenManager.checkPoints((new Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 460)), GamePlay.Instance._assets[21].Width, GamePlay.Instance._assets[21].Height))
                            {
                                screenManager.swapScreen();
                                break;
                            }

                        }
                        else
                        {
                            // Taps are ignored until the last button has reached 0.6 scale and no
                            // choice is pending, so the buttons can't be used mid-animation or
                            // twice.
                            if (clickedButton == -1 && _tweenAnimations[4].getScale() == new Vector2(0.6f, 0.6f))
                            {
                                // The hit box is the sound sprite's size scaled by 0.6, used for
                                // all four rows; a 200 by 100 sprite gives 120 by 60.
                                int _width = (int)(GamePlay.Instance._sprites["btn-sound-on"]._source.Width * 0.6f),
                                    _height = (int)(GamePlay.Instance._sprites["btn-sound-on"]._source.Height * 0.6f);
                                for (int i = 0; i < 4; i++)
                                {
                                    // Row tops are 288, 358, 428 and 498, starting at x 112.
                                    if (screenManager.checkPoints(new Rectangle(112, 288 + i * 70, _width, _height)))
                                    {
                                        if (i == 0)
                                        {
                                            // Sound toggles at once and the sprite name is
                                            // refreshed from MainPage, so the icon changes without
                                            // leaving the box.
                                            MainPage.Instance.UpdateButtons(3, -1);
                                            _tweenAnimations[1].SetImagename(MainPage.Instance._soundString);
                                        }
                                        else
                                        {
                                            isButtonClicked = true;
                                            clickedButton = i;
                                            for (int j = 0; j < _tweenAnimations.Length; j++)
                                            {
                                                // All five sprites get the same tween; Update
                                                // completes the choice only once the panel's X
                                                // reaches 740.
                                                screenManager.UpdateTween(_tweenAnimations[j], 1, 0.2f, 500f, false);
                                            }
                                        }

                                    }

                                }
                            }
                        }
                    }
                }

            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Uses its own numbering: 0 closes the box, 1 closes it and restarts gameplay, 2 goes to
        /// the main page. This is not the 1 to 3 scheme used by clickedButton.
        /// </summary>
        public void ApplyChoice(int choice)
        {
            switch (choice)
            {
                case 0:
                    screenManager.swapScreen();
                    break;
                case 1:
                    screenManager.swapScreen();
                    GamePlay.Instance.ReInitialize();
                    break;
                case 2:
                    screenManager.setCurrentScreen(MainPage.Instance, false, false);
                    break;
            }
        }
    }
}
