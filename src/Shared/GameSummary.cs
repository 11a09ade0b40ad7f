/*
 * Shows the end-of-level result panel as a singleton screen. On failure it shows menu and retry
 * buttons; on completion it shows menu, retry and next buttons, plus stars, the move count, a
 * record or best line and a pack progress percentage. ReInitialize must run before each showing:
 * it restarts the slide-in tween and, on completion, decides the record state and calls
 * Initialize_Percentage, which reads GamePlay's mode, level and move data. Update waits for the
 * tween to settle, then starts the stars, animates the percentage and enables taps. A tap or
 * onBackKey records a button index that Update acts on a few frames later by switching screens or
 * restarting GamePlay. The static isLevelComplete flag, set outside this class, chooses the panel
 * for both Draw and Update and is cleared on leaving.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using Shared.Helpers;
namespace Shared
{
    sealed class GameSummary : GameScreen
    {
        private bool isButtonClicked;
        /// <summary>
        /// Brown used for every caption on the completion panel; the numbers are drawn in green
        /// instead.
        /// </summary>
        private Color font_color = new Color(173, 76, 5);
        public Texture2D gameSummaryImage;
        /// <summary>
        /// Index of the chosen button: 0 menu, 1 retry, 2 next, 3 back key, -1 none. Draw darkens
        /// the matching button, and Update acts on it once the delay has run.
        /// </summary>
        public int buttonClicked;
        private static GameSummary gameSummary;
        public String[] _btn = new String[3];
        /// <summary>
        /// Set outside this class before the screen is shown; true picks the completion panel with
        /// three buttons, false the failure panel with two. Each button action that leaves the
        /// screen clears it.
        /// </summary>
        public static bool isLevelComplete;
        /// <summary>
        /// Gates tap handling: on the completion panel it stays false until the slide-in tween
        /// reaches X = 0, while on the failure panel Update sets it true at once.
        /// </summary>
        private bool canDetectTouch;
        /// <summary>
        /// Slide-in animation state; its Location is added to the panel, text and button positions
        /// so they move together, though the stars are drawn without it.
        /// </summary>
        private TweenAccesors.TweenObject _tween;
        float text_scaling;
        /// <summary>
        /// Holds the three stars built in Initialize; loops index it up to
        /// GamePlay.Instance.starCount, so that count must stay at 3 or less.
        /// </summary>
        private List<Star> _listOfStars = new List<Star>();
        int starNumber;
        /// <summary>
        /// Frames counted after a button press before its action runs.
        /// </summary>
        int delay;
        /// <summary>
        /// True once the stars have been started for this showing; switches Update from waiting on
        /// the tween to animating.
        /// </summary>
        bool start;
        bool is_new_record;
        /// <summary>
        /// percentage is the value shown and grows toward Max_percentage in Update; both are
        /// percent of a 60-level pack.
        /// </summary>
        float percentage, Max_percentage;
        /// <summary>
        /// When true, Initialize_Percentage starts the bar one level short so the last level
        /// visibly fills in.
        /// </summary>
        internal static bool is_first_time_level_complete;

        /// <summary>
        /// Set by Initialize_Percentage; when true the panel shows a pack-completed line instead of
        /// the percentage.
        /// </summary>
        bool is_pack_completed;

        /// <summary>
        /// Private so that Instance is the only way to get the screen; sets the ad slots and the
        /// tap-only gesture this screen listens for.
        /// </summary>
        private GameSummary()
        {            
            isBottomAddAvailable = true;
            isTopAddAvailable = false;
            isServerAddAvailable = true;
            myGestureType = GestureType.Tap;
            
        }

        /// <summary>
        /// Lazily creates the one shared screen on first access.
        /// </summary>
        public static GameSummary Instance
        {
            get
            {
                if (gameSummary == null)
                {
                    gameSummary = new GameSummary();
                }
                return gameSummary;
            }
        }

        /// <summary>
        /// Picks a text scale for the language and builds the three stars; the middle star sits 10
        /// pixels higher and is drawn larger (0.61 against 0.475).
        /// </summary>
        public override void Initialize()
        {
            switch (ScreenManager.language)
            {
                case ScreenManager.Language.English:
                    {
                        text_scaling = 0.25f;
                        break;
                    }
                case ScreenManager.Language.NonEnglish:
                    {
                        text_scaling = 0.43f;
                        break;
                    }
            }
            _tween = new TweenAccesors.TweenObject();
            _listOfStars.Add(new Star(new Vector2(162, 237.5f), 0,1,new Vector2(0.475f,0.475f),1));
            _listOfStars.Add(new Star(new Vector2(241, 227.5f), 0,15,new Vector2(0.61f,0.61f),2));
            _listOfStars.Add(new Star(new Vector2(322.5f, 237.5f), 0, 29, new Vector2(0.475f, 0.475f), 3));
            base.Initialize();
        }

        /// <summary>
        /// Resets per-showing state and must run each time the summary opens. The tween starts at X
        /// = -240 with elastic ease-out, so the panel slides in from the left.
        /// </summary>
        public override void ReInitialize()
        {
            
                _tween.Location = new Vector2(-240, 0);
                _tween.Equation = TweenEngine.TweenEquations.easeOutElastic;
                screenManager.UpdateTween(_tween, 0, 1.5f, 240);
                    isButtonClicked = false;

                is_new_record = false;
            // Completion path only: interstitial ad, sound, star reset, record check and pack
            // progress.
            if (isLevelComplete)
            {
                screenManager.ShowInterstitial(GamePlay.levelNumber);
              AudioManager.PlaySound("complete_level");
                if (GamePlay.Instance.moves > GamePlay.Instance.totalTurns)
                {
                     starNumber = 27;
                }
                else
                {
                 starNumber = 26;
                }
                // Only the stars earned in GamePlay are reset, up to starCount.
                for (int i = 0; i < GamePlay.Instance.starCount; i++)
                {
                    _listOfStars[i].Reset();
                }

                // Star mode always counts as a new record. Other modes need either no stored best
                // (_bestMoves of 0) or fewer moves than the best, so tying is not a record; with
                // best 12 and moves 12 the Best line is shown.
                if (GamePlay.Instance.modeString == "Star")
                    is_new_record = true;
                else
                {
                    if (GamePlay.Instance._bestMoves == 0)
                        is_new_record = true;
                    else if (GamePlay.Instance.moves < GamePlay.Instance._bestMoves)
                        is_new_record = true;
                }
                Initialize_Percentage();


            }
                    // Button names and flags are reset on both paths so no press carries over from
                    // the previous showing.
                    _btn[0] = "btn-menu";
                    _btn[1] = "btn-retry";
                _btn[2] = "btn-next";
                    start = false;
                    canDetectTouch = false;
                    buttonClicked = -1;
               
            base.ReInitialize();
        }

        public static int[] numericValue = new int[4];

        /// <summary>
        /// Computes the progress shown on the completion panel. Levels are grouped into packs of
        /// 60, and 1.66666666 is 100/60, the percent one level adds within a pack.
        /// </summary>
        private void Initialize_Percentage()
        {
            int total_levels = 0;

            string mode = GamePlay.Instance.modeString;

            // An unrecognised mode leaves total_levels at 0.
            switch (mode)
            {
                case "Classic":
                    total_levels = MainPage.LevelNumber[0];
                    break;
                case "Star":
                    total_levels = MainPage.LevelNumber[1];
                    break;
                case "Rotation":
                    total_levels = MainPage.LevelNumber[2];
                    break;
                case "Moving":
                    total_levels = MainPage.LevelNumber[3];
                    break;
                case "Portal":
                    total_levels = MainPage.LevelNumber[4];
                    break;
                case "Combine":
                    total_levels = MainPage.LevelNumber[5];
                    break;
            }

            int total_packs = 0;
            int total = 0;
            // total_packs becomes ceil(total_levels / 60): for 130 levels the loop passes 60 and
            // 120 and stops at 180 with total_packs = 3. With total_levels 0 it is 1, and above
            // 1800 the loop ends without setting it, leaving 0.
            for (int i = 0; i < 30; i++)
            {
                total += 60;
                if(total>=total_levels)
                { total_packs = i + 1; break; }
            }

            
            is_pack_completed = false;
            // Levels inside the earlier full packs count as pack completed; with 3 packs, any
            // actual_level up to 120 returns here with the percentage untouched.
            if (GamePlay.actual_level <= (total_packs - 1) * 60)
            { is_pack_completed = true; return; }

            // When the current level is total_levels - 1, the bar shows its position in the pack:
            // for 130 levels and level 129, rate = 9, so a first completion animates 13.33 to
            // 15.00, otherwise 15.00 is fixed.
            if (total_levels - 1 == GamePlay.actual_level)
            {
                int rate = (total_levels - 1) % 60;
                if (is_first_time_level_complete)
                {
                    percentage = (1.66666666f) * (rate - 1);
                    Max_percentage = (1.66666666f) * rate;
                }
                else
                {
                    percentage = (1.66666666f) * rate;
                    Max_percentage = percentage;
                }
            }
            else
            {
                // Otherwise the bar is fixed at (total_levels - 1) mod 60 steps with no animation;
                // 130 levels gives 9 steps, 15.00%.
                total_levels = (total_levels - 1) % 60 + 1;
                percentage = (1.66666666f) * (total_levels - 1);
                Max_percentage = percentage;
            }

        }

        public override void LoadContent()
        {
            
            base.LoadContent();
        }
        /// <summary>
        /// Dims the whole screen to 70% black, then draws the panel chosen by isLevelComplete. It
        /// calls spriteBatch.Draw without Begin, so the batch must already be open.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Draw(screenManager.blank, new Rectangle(0,0,
                Device_Width, Device_Height), Color.Black * 0.7f); 

            switch (isLevelComplete)
            {
                case false:
                        DrawFailedAlertScreen();
                    break;
                case true:
                    DrawCompleteAlertScreen();
                    break;
            }
                    base.Draw(gameTime);
                
        }

        private void DrawGameOver()
        {
            String wordToDraw = wordsList[2];
            float positionX = (Device_Width - (wordToDraw.Length * 25 * (_tween.Location.X - (text_scaling + 0.04f)))) / 2f;

            wordToDraw = wordsList[3] + " : " + MainPage.BestScore;
            positionX = (Device_Width - (wordToDraw.Length * 25 * (_tween.Location.X - (text_scaling + 0.04f)))) / 2f;

            wordToDraw = wordsList[4] + " : " + GamePlay.Instance._score;
            positionX = (Device_Width - (wordToDraw.Length * 25 * (_tween.Location.X - (text_scaling + 0.04f)))) / 2f;
        }

        /// <summary>
        /// Centres a 480x80 ad banner along the top edge; on a 480-wide screen it starts at x = 0.
        /// </summary>
        public override void SetAdRectangle()
        {
            screenManager.adProviderRectangle = new Rectangle((Device_Width-480)/2, 0, 480, 80);
            base.SetAdRectangle();
        }
        /// <summary>
        /// Draws the failure panel: an extra 50% black layer over the Draw dimming, asset 22
        /// centred and shifted by the tween, two centred captions, then menu and retry buttons.
        /// </summary>
        private void DrawFailedAlertScreen()
        {
            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0,
                Device_Width, Device_Height),Color.Black * 0.5f);
            spriteBatch.Draw(GamePlay.Instance._assets[22], new Vector2(Device_Width/2 + _tween.Location.X,Device_Height/2), null, Color.White, 0.0f, new Vector2(GamePlay.Instance._assets[22].Width / 2, GamePlay.Instance._assets[22].Height / 2), 1.0f, SpriteEffects.None, 0.0f);
            Vector2 stringsize = gameFont.MeasureString("Level Failed");
            // Centring uses (Device_Width - scale * measured width) / 2 because MeasureString
            // reports the unscaled size.
            spriteBatch.DrawString(gameFont, "Level Failed", new Vector2((Device_Width -0.45f* stringsize.X) / 2 + _tween.Location.X, 226f), GamePlay.Instance._fontColor, 0.0f, new Vector2(0, 0), 0.45f,
                SpriteEffects.None, 0.0f);
            stringsize = gameFont.MeasureString("Ball did not reach\n     the Goal!\n\n    Try Again!");
            spriteBatch.DrawString(gameFont, "Ball did not reach\n     the Goal!\n\n    Try Again!", new Vector2((Device_Width -0.5f* stringsize.X) / 2 + _tween.Location.X, 286f), GamePlay.Instance._fontColor, 0.0f, new Vector2(0, 0), 0.5f,
                SpriteEffects.None, 0.0f);

            string[] buttonname = new String[] { "result_btn_menu", "result_btn_retry" };
            // Buttons sit at x = 130 and 275, y = 475, 75 pixels square, the same squares Update
            // hit-tests. A pressed button is drawn again tinted 50% black to look held.
            for (int i = 0; i < buttonname.Length; i++)
            {
                spriteBatch.Draw(MainPage.Instance._images, new Rectangle((int)(130 + (i * 145) + _tween.Location.X),
                    475,75,75), GamePlay.Instance._sprites[buttonname[i]]._source, Color.White);
                if (i == buttonClicked)
                {
                    spriteBatch.Draw(MainPage.Instance._images, new Rectangle((int)(130 + (i * 145) + _tween.Location.X),
                        475, 75, 75), GamePlay.Instance._sprites[buttonname[i]]._source, Color.Black * 0.5f);
                }
            }
        }
        /// <summary>
        /// Draws the completion panel: dim layer, asset 10 at 0.6 scale, three buttons, a record or
        /// best-moves block, the pack line or percentage, and the earned stars.
        /// </summary>
        private void DrawCompleteAlertScreen()
        {
            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0,
                Device_Width, Device_Height), Color.Black * 0.5f);
            spriteBatch.Draw(GamePlay.Instance._assets[10], new Vector2(Device_Width / 2+_tween.Location.X, Device_Height / 2), null, Color.White, 0.0f, new Vector2(GamePlay.Instance._assets[10].Width / 2, GamePlay.Instance._assets[10].Height / 2), new Vector2(0.6f,0.6f), SpriteEffects.None, 0.0f);
            string[] buttonname = new String[] { "result_btn_menu", "result_btn_retry", "result_btn_next" };
            // Buttons at x = 90, 204 and 318, y = 585, matching the hit squares tested in Update.
            for (int i = 0; i < buttonname.Length; i++)
            {
                spriteBatch.Draw(MainPage.Instance._images, new Rectangle((int)(90 + (i * 114) + _tween.Location.X),
                    585, 75, 75), GamePlay.Instance._sprites[buttonname[i]]._source, Color.White);
                if (i == buttonClicked)
                {
                    spriteBatch.Draw(MainPage.Instance._images, new Rectangle((int)(90 + (i * 114) + _tween.Location.X),
                        585, 75, 75), GamePlay.Instance._sprites[buttonname[i]]._source, Color.Black * 0.5f);
                }
            }

            // Two decimals, so 13.3333 shows as 13.33.
            string percentText = string.Format("{0:0.00}", percentage);

            if (is_new_record)
            {
                // Star mode shows a text caption; other modes show asset 15 at 0.75 scale.
                if (GamePlay.Instance.modeString == "Star")
                    spriteBatch.DrawString(gameFont, "LEVEL COMPLETED", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("LEVEL COMPLETED").X) / 2f+4, 315) + _tween.Location,
                       font_color , 0.0f, new Vector2(0, 0), 0.4f,
                  SpriteEffects.None, 0.0f);
                else
                {
                    spriteBatch.Draw(GamePlay.Instance._assets[15], new Vector2(Device_Width / 2, 330) + _tween.Location, null, Color.White, 0f,
                    new Vector2(GamePlay.Instance._assets[15].Width / 2, GamePlay.Instance._assets[15].Height / 2), new Vector2(0.75f, 0.75f), SpriteEffects.None, 0.0f);
                }
                spriteBatch.DrawString(gameFont, "Solved in      Moves", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("Solved in      Moves").X) / 2f, 382) + _tween.Location,
                    font_color, 0.0f, new Vector2(0, 0), 0.4f,
                    SpriteEffects.None, 0.0f);

                // The move count fills the run of spaces in "Solved in      Moves": the caption's
                // left edge plus the scaled width of "Solved in", then centred in a 65-pixel slot
                // and pulled back 10 pixels.
                spriteBatch.DrawString(gameFont,GamePlay.Instance.moves+"", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("Solved in      Moves").X)/2f + 0.4f*gameFont.MeasureString("Solved in").X+((65 - 0.55f*gameFont.MeasureString(GamePlay.Instance.moves+"").X)/2f)-10, 377) + _tween.Location,
                      Color.Green, 0.0f, new Vector2(0, 0), 0.5f,
                  SpriteEffects.None, 0.0f);

                if (is_pack_completed)
                    spriteBatch.DrawString(gameFont, "Pack Completed", new Vector2((Device_Width - 0.55f * gameFont.MeasureString("Pack Completed").X) / 2f+4, 460) + _tween.Location,
                        font_color, 0.0f, new Vector2(0, 0), 0.55f,
                   SpriteEffects.None, 0.0f);

                    else
                    {
                        // The percentage is centred in a 160-pixel box starting at x = 90, landing
                        // in the leading spaces of the "proceeded" caption drawn on the same row.
                        spriteBatch.DrawString(gameFont, percentText + "%", new Vector2((90 + (160 - 0.45f * gameFont.MeasureString(percentText + "%").X) / 2f), 450) + _tween.Location,
                     Color.Green, 0.0f, new Vector2(0, 0), 0.4f,
                   SpriteEffects.None, 0.0f);
                        spriteBatch.DrawString(gameFont, "         proceeded", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("         proceeded").X) / 2f, 450) + _tween.Location,
                            font_color, 0.0f, new Vector2(0, 0), 0.4f,
                            SpriteEffects.None, 0.0f);

                        spriteBatch.DrawString(gameFont, "to complete this pack", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("to complete this pack").X) / 2f, 490) + _tween.Location,
                            font_color, 0.0f, new Vector2(0, 0), 0.4f,
                            SpriteEffects.None, 0.0f);
                    }
               
            }
              else
            {
                // Not a record: the moves and the stored best go on two rows, each number placed
                // into the spaces of its caption in the same way.
                spriteBatch.DrawString(gameFont, "Solved in      Moves", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("Solved in      Moves").X) / 2f,312) + _tween.Location,
                    font_color, 0.0f, new Vector2(0, 0), 0.4f,
                  SpriteEffects.None, 0.0f);

                spriteBatch.DrawString(gameFont, GamePlay.Instance.moves+"", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("Solved in      Moves").X) / 2f+ 0.4f * gameFont.MeasureString("Solved in").X + ((65 - 0.55f * gameFont.MeasureString(GamePlay.Instance.moves + "").X) / 2f) - 10, 307) + _tween.Location,
                    Color.Green, 0.0f, new Vector2(0, 0), 0.5f,
                 SpriteEffects.None, 0.0f);

                spriteBatch.DrawString(gameFont, "Best :     Moves", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("Best :     Moves").X) / 2f, 382) + _tween.Location,
                    font_color, 0.0f, new Vector2(0, 0), 0.4f,
                 SpriteEffects.None, 0.0f);

                spriteBatch.DrawString(gameFont, GamePlay.Instance._bestMoves + "", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("Best :     Moves").X) / 2f +0.4f * gameFont.MeasureString("Best :").X +((55 - 0.55f * gameFont.MeasureString(GamePlay.Instance._bestMoves + "").X) / 2f) - 10, 377) + _tween.Location,
                    Color.Green, 0.0f, new Vector2(0, 0), 0.55f,
                 SpriteEffects.None, 0.0f);

                if(is_pack_completed)
                    spriteBatch.DrawString(gameFont, "Pack Completed", new Vector2((Device_Width - 0.55f * gameFont.MeasureString("Pack Completed").X) / 2f+4,460) + _tween.Location,
                       font_color, 0.0f, new Vector2(0, 0), 0.55f,
                  SpriteEffects.None, 0.0f);
                else
                {
                    spriteBatch.DrawString(gameFont, percentText + "%", new Vector2((90 + (160 - 0.45f * gameFont.MeasureString(percentText+"%").X)/2f), 450) + _tween.Location,
                     Color.Green, 0.0f, new Vector2(0, 0), 0.4f,
                   SpriteEffects.None, 0.0f);
                    spriteBatch.DrawString(gameFont, "         proceeded", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("         proceeded").X) / 2f, 450) + _tween.Location,
                        font_color, 0.0f, new Vector2(0, 0), 0.4f,
                        SpriteEffects.None, 0.0f);

                    spriteBatch.DrawString(gameFont, "to complete this pack", new Vector2((Device_Width - 0.4f * gameFont.MeasureString("to complete this pack").X) / 2f, 490) + _tween.Location,
                        font_color, 0.0f, new Vector2(0, 0), 0.4f,
                        SpriteEffects.None, 0.0f);
                }
            }

            // Stars are drawn with a zero offset, so they do not follow the tween.
            for (int i = 0; i < GamePlay.Instance.starCount; i++)
            {
                _listOfStars[i].Draw(spriteBatch, Vector2.Zero);
            }            
        }

        /// <summary>
        /// Draws each character at a fixed 25-pixel step, first as a brown shadow at 0.59 scale,
        /// then in yellow at 0.5 scale one pixel right and two down.
        /// </summary>
        private void DrawString(String str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                string character = str[i] + "";

                spriteBatch.DrawString(gameFont, character, new Vector2(122 + i * 25, 307) + _tween.Location, Color.Brown * 0.75f, 0.0f, new Vector2(0, 0), 0.59f,
               SpriteEffects.None, 0.0f);
                spriteBatch.DrawString(gameFont, character, new Vector2(123 + i * 25, 309) + _tween.Location, Color.Yellow, 0.0f, new Vector2(0, 0), 0.5f,
                SpriteEffects.None, 0.0f);
            }
        }
        /// <summary>
        /// Each frame this sets the message box scale, runs the entry animation, handles any
        /// pending button action and then reads taps.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            MessageBox.Instance.UpdateScale(1);
            if (isLevelComplete)
            {
                if (!start)
                {
                    // Stars and taps wait for the tween X to equal exactly 0, so the slide-in has
                    // to end on 0.
                    if (_tween.Location.X == 0)
                    {
                        for (int x = 0; x < GamePlay.Instance.starCount; x++)
                        {
                            _listOfStars[x].Start();
                        }
                        start = true;
                        canDetectTouch = true;
                        
                    }
                }
                else
                {
                    // Animates the bar by 0.05 per frame and clamps at Max_percentage; going from
                    // 13.33 to 15.00 takes 34 frames.
                    if (percentage + 0.05f < Max_percentage)
                        percentage += 0.05f;
                    else
                        percentage = Max_percentage;
                    for (int i = 0; i < GamePlay.Instance.starCount; i++)
                    {
                        _listOfStars[i].Movement();
                    }
                }
                }
            else
            {
                canDetectTouch = true;
            }
                // A press only records buttonClicked; the action runs on the fourth Update after
                // it, once delay has counted 1, 2 and 3, so the darkened button stays on screen
                // briefly.
                if (isButtonClicked)
                {
                    //Page jump delay
                    if (delay < 3)
                        delay++;
                    else
                    {
                        delay = 0;
                    switch (buttonClicked)
                    {

                        case 0://Menu
                            {
                            Shared.GameSummary.isLevelComplete = false;
                            isButtonClicked = false;
                                screenManager.setCurrentScreen(Shared.MainPage.Instance, false, false);
                                buttonClicked = -1;
                            break;
                        }
                        case 2:
                            {//next
                                isButtonClicked = false;
                                if (Shared.GameSummary.isLevelComplete)
                                {
                                    // Next after a level whose number is a multiple of 60 ends the
                                    // pack and goes to CastleScreen; otherwise actual_level
                                    // advances and GamePlay restarts on it.
                                    if (GamePlay.actual_level % 60 == 0)
                                    {
                                        GamePlay.isGameSummaryPage = false;
                                        screenManager.swapScreen();
                                        screenManager.setCurrentScreen(Shared.CastleScreen.Instance, false,false);
                                    }
                                    else
                                    {
                                        GamePlay.actual_level++;
                                        screenManager.swapScreen();
                                        GamePlay.Instance.ReInitialize();
                                        // With settingArray[2] at 0, a feedback prompt opens on
                                        // every tenth level reached.
                                        if (MainPage.settingArray[2] == 0)
                                            if (GamePlay.actual_level % 10 == 0)
                                                FeedbackHelper.Default.Initialise(screenManager, true);
                                    }
                                }
                                else
                                {
                                    // Without a completed level, Next replays like Retry,
                                    // resetting the timer first in timer mode.
                                    if(GamePlay.isTimerMode)
                                    { 
                                        GamePlay.Instance.TimerModeReinitialize();
                                        screenManager.swapScreen();
                                        GamePlay.Instance.ReInitialize();
                                    }
                                    else
                                    {
                                        screenManager.swapScreen();
                                        GamePlay.Instance.ReInitialize();
                                    }
                                }
                                Shared.GameSummary.isLevelComplete = false;
                                buttonClicked = -1;
                                break;
                            }
                        case 1:
                            {//reset
                                Shared.GameSummary.isLevelComplete = false;
                                isButtonClicked = false;
                            // Timer mode reinitialises the timer before GamePlay itself is
                            // reinitialised.
                            if (GamePlay.isTimerMode)
                            {
                                GamePlay.Instance.TimerModeReinitialize();
                                 screenManager.swapScreen();
                                GamePlay.Instance.ReInitialize();
                            }
                            else
                            {
                                screenManager.swapScreen();
                                 GamePlay.Instance.ReInitialize();
                            }
                            buttonClicked = -1;
                                break;
                            }
                        // Back key path, set by onBackKey: leaves for CastleScreen without
                        // restarting GamePlay.
                        case 3:
                        {
                            isButtonClicked = false;
                            Shared.GameSummary.isLevelComplete = false;
                            GamePlay.isGameSummaryPage = false;
                            screenManager.setCurrentScreen(Shared.CastleScreen.Instance, false,false);
                            break;
                        }
                    }
                }
                }

            
            if (canDetectTouch)
            {
                // Drains every queued gesture this frame, so several taps in one frame all run the
                // hit test and a later tap overwrites an earlier choice.
                while (TouchPanel.IsGestureAvailable)
                {
                    gesture = TouchPanel.ReadGesture();
                    if (gesture.GestureType == GestureType.Tap)
                    {
                        if (!canDetectTouch)
                        {
                            continue;
                        }
                        // A tap on the ad area stops reading for this frame, leaving any later
                        // gestures queued.
                        if(screenManager.isClickOnAdd())
                        {
                            break;
                        }
                        if (isLevelComplete)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                // These hit squares equal the drawn button squares when the tween
                                // offset is 0.
                                if (screenManager.checkPoints(new Vector2(90 + j * 114, 585), 75, 75))
                                {
                                    switch (j)
                                    {
                                        case 0:
                                            _btn[0] = "btn-menu-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 0;
                                            break;
                                        case 1:
                                            _btn[1] = "btn-retry-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 1;
                                            break;
                                        case 2:
                                            _btn[2] = "btn-next-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 2;
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < 2; j++)
                            {
                                if (screenManager.checkPoints(new Vector2(130 + j * 145, 475), 75, 75))
                                {
                                    switch (j)
                                    {
                                        case 0:
                                            _btn[0] = "btn-menu-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 0;
                                            break;
                                        case 1:
                                            _btn[1] = "btn-retry-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 1;
                                            break;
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
        /// Handles the hardware back key; Update then takes the case 3 path after the usual delay.
        /// </summary>
        public void onBackKey()
        {
            buttonClicked = 3; isButtonClicked = true;
        }
    }
}
