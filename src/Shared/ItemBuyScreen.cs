/*
 * Runs a paged shop screen where the player buys and selects balls from a grid of 3×3 cells, with
 * a confirmation dialog for purchases. Each Update first settles the current page once a
 * horizontal slide lands on a whole screen width. It then reads touch gestures in updateLevel,
 * where flicks start a page slide, taps feed the dialog or the back button, and other taps are
 * stored as pending. checkTapping then maps a pending tap to a ball index. Draw lays every page
 * side by side offset by _tween.Location.X and overlays the dialog last. Ownership, coins and the
 * selected ball live in MainPage's static state, shared with the rest of the game.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using TweenAccesors;
using TweenEngine;

namespace Shared
{
    class ItemBuyScreen : GameScreen
    {
        #region Variables
        private Vector2 levelButtonPosition, tappingPosition;
        /// <summary>
        /// Grid layout in pixels: each cell is 133 wide and 180 tall with 20/10 px gaps, and
        /// noOfPages limits both the pages drawn and the page dots.
        /// </summary>
        private int NumberOfRow = 3, NumberOfColoumn = 3, button_height = 180, button_width = 133, noOfPages = 2, xGapBetweenButtons = 20, yGapBetweenButtons = 10;
        /// <summary>
        /// Top-left corner of the first cell on a page, before any scroll offset.
        /// </summary>
        private int xGap = 18, ygap = 135;
        private string title;
        /// <summary>
        /// Backing field for the lazily created single instance returned by Instance.
        /// </summary>
        private static ItemBuyScreen _instance;
        private bool isTweenUpdate = false;
        /// <summary>
        /// initialNumber_of_page is the count of cells on earlier pages, (currentPage - 1) * 9, so
        /// it is 0 on page 1 and 9 on page 2.
        /// </summary>
        private int currentPage = 1, initialNumber_of_page = 0;
        /// <summary>
        /// Marks a tap stored by updateLevel that checkTapping has not yet mapped to a cell.
        /// </summary>
        private bool isTap = false;
        /// <summary>
        /// Counts cells checked during a tap scan; once it passes 9 the pending tap is dropped.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Angle in degrees for the spinning highlight behind the selected or pending ball.
        /// </summary>
        private float  rotation=0;
        /// <summary>
        /// Location.X is the horizontal scroll offset of all pages: 0 shows page 1 and
        /// -Device_Width shows page 2.
        /// </summary>
        TweenObject _tween = new TweenObject();

        public static ItemBuyScreen Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ItemBuyScreen();
                }
                return _instance;
            }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Price per ball, indexed by ball number; the same number forms the "ball_N" key used for
        /// ownership and sprite lookup.
        /// </summary>
        private int[] price_per_ball= {30,30,30,30,30,35,40,45,45,45,50,50,60,60,70,70,90,100,
                                     /*Paradise world*/75,75,75,75,75,75,75,75,75};
        /// <summary>
        /// While true, the dialog is drawn on top and every tap goes only to its two buttons.
        /// </summary>
        private bool is_confirm_dialog;
        /// <summary>
        /// Index of the ball shown in the dialog; it stays -1 until checkTapping sets it in the
        /// same step that opens the dialog.
        /// </summary>
        private int ball_to_purchase=-1;

        public ItemBuyScreen():base()
        {
            // This gesture type is designed for Checking the FLick motion of the screen
            myGestureType = GestureType.Tap | GestureType.Flick;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Resets the item buy screen
        /// </summary>
        public override void ReInitialize()
        {
            // Stops any running slide on _tween before resetting its position, so an unfinished
            // tween cannot move it off page 1 again.
            screenManager.tweenManager.killTarget(_tween);
            _tween.Location = new Vector2(0, 0);
            _tween.Equation = TweenEquations.easeNone;
            currentPage = 1;
            initialNumber_of_page = 0;
            base.ReInitialize();
        }
        #endregion

        #region Update

        public void updateLevel(GameTime gameTime)
        {
            // Drains every queued gesture each frame, so several gestures between frames are all
            // handled before checkTapping runs.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                switch (gesture.GestureType)
                {
                    case GestureType.Flick:
                        
                            // A flick clears any pending tap, so a swipe that began as a tap does
                            // not also select a ball.
                            isTap = false;

                        
                        // Flicks are ignored while a slide is running; Update clears isTweenUpdate
                        // when the offset lands on a whole page.
                        if (!isTweenUpdate)
                        {
                            // On the first page only a leftward flick (negative Delta.X) does
                            // anything, sliding the pages one screen width left.
                            if (currentPage == 1)
                            {

                                if (gesture.Delta.X < 0)
                                {
                                    _tween.Equation = TweenEquations.easeOutBack;
                                    screenManager.UpdateTween(_tween, 0, .5f, -Device_Width);
                                    isTweenUpdate = true;
                                }
                            }
                            else if (currentPage < noOfPages)
                            {

                                if (gesture.Delta.X > 0)
                                {

                                    _tween.Equation = TweenEquations.easeOutBack;
                                    screenManager.UpdateTween(_tween, 0, .5f, Device_Width);
                                    isTweenUpdate = true;

                                }
                                else if (gesture.Delta.X < 0)
                                {
                                    _tween.Equation = TweenEquations.easeOutBack;
                                    screenManager.UpdateTween(_tween, 0, .5f, -Device_Width);
                                    isTweenUpdate = true;
                                }
                            }
                            else
                            {
                                // On the last page only a rightward flick does anything, sliding
                                // back one screen width.
                                if (gesture.Delta.X > 0)
                                {
                                    _tween.Equation = TweenEquations.easeOutBack;
                                    screenManager.UpdateTween(_tween, 0, .5f, Device_Width);
                                    isTweenUpdate = true;

                                }
                            }
                        }
                        break;

                    case GestureType.Tap:
                        // With the dialog open the tap never reaches the back button or the grid,
                        // because the break below leaves the switch case.
                        if (is_confirm_dialog)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                // Hit areas are 70×70 at x 130 (i = 0, closes the dialog with no
                                // change) and x 270 (i = 1, buys); DrawConfirmDialog draws them
                                // 85×85 at the same corners.
                                if (screenManager.checkPoints(new Rectangle(130 + i * 140, 470, 70, 70)))
                                {
                                    if (i == 0)
                                    {
                                        is_confirm_dialog = false;
                                        break;
                                    }
                                    else
                                    {
                                        // Coins are checked again here even though checkTapping
                                        // only opens the dialog when the ball is affordable.
                                        if (MainPage.TotalCoins >= price_per_ball[ball_to_purchase])
                                        {
                                            GamePlay.Instance._coin_sound.PlaySound();
                                            is_confirm_dialog = false;
                                            // Ownership is recorded by adding the "ball_N" key,
                                            // which DrawItems and checkTapping then find with
                                            // ContainsKey.
                                            MainPage.Instance.AddNewInfo("ball_" + ball_to_purchase, "");
                                            MainPage.TotalCoins -= price_per_ball[ball_to_purchase];
                                            // Stores the reduced coin total as a string through
                                            // UpdateInfo with slot 2.
                                            MainPage.Instance.UpdateInfo(2, MainPage.TotalCoins + "");
                                            
                                        }
                                        else
                                        {
                                            is_confirm_dialog = false;
                                            screenManager.NotEnoughCoins();
                                        }
                                        break;
                                    }
                                }
                            }
                            break;
                           
                        }

                        // This rectangle matches the back button drawn in Draw at (15, 723).
                        if (screenManager.checkPoints(new Rectangle(15, 723, 70, 70)))
                        {
                            AudioManager.PlaySound("click");
                            screenManager.setCurrentScreen(MainPage.Instance,false,false);
                        }
                        else if (!isTap)
                        {
                            // Only the first tap is kept until checkTapping consumes it; later
                            // taps in the same frame are ignored.
                            isTap = true;
                            tappingPosition = gesture.Position;
                        }
                        break;
                }
                
            }
        }
        

        public void checkTapping()
        {
            if (isTap)
            {
                for (int i = 0; i < NumberOfRow; i++)
                {
                    for (int j = 0; j < NumberOfColoumn; j++)
                    {
                        // Cell positions here leave out the scroll offset; which page's balls a
                        // cell means comes from initialNumber_of_page instead.
                        levelButtonPosition.X = xGap + (button_width + xGapBetweenButtons) * j;
                        levelButtonPosition.Y = ygap + (button_height + yGapBetweenButtons) * i;
                        counter++;
                        // Tests the stored tap position, not the latest touch, against the cell
                        // rectangle.
                        if (screenManager.checkPoints(new Rectangle(Convert.ToInt32(levelButtonPosition.X), Convert.ToInt32(levelButtonPosition.Y), button_width, button_height),tappingPosition))
                        {
                            // k is one-based across pages: on page 2 (initialNumber_of_page 9),
                            // row 1 column 2 gives k = 9 + 3 + 2 + 1 = 15, so ball index 14 with
                            // price 70.
                            int k = initialNumber_of_page + (NumberOfColoumn * i + j + 1);
                            if (k < price_per_ball.Length)
                            {
                                // An owned ball is selected if it is not already; the choice is
                                // stored through UpdateInfo slot 6.
                                if (MainPage._new_info_list.ContainsKey("ball_" + (k - 1)))
                                {
                                    if (MainPage.selected_ball != k - 1)
                                    {
                                        AudioManager.PlaySound("click");
                                        MainPage.selected_ball = k - 1;
                                        MainPage.Instance.UpdateInfo(6, MainPage.selected_ball + "");
                                    }
                                }
                                else if (MainPage.TotalCoins >= price_per_ball[k - 1])
                                {
                                    // An unowned ball the player can afford only opens the dialog;
                                    // coins are taken when the dialog's buy button is tapped in
                                    // updateLevel.
                                    AudioManager.PlaySound("click");
                                    is_confirm_dialog = true;
                                    ball_to_purchase = k - 1;
                                }
                                else
                                {
                                    screenManager.NotEnoughCoins();
                                }
                            }
                            // A hit ends the scan and clears the pending tap, so one tap acts on
                            // at most one cell.
                            counter = 0;
                            isTap = false;
                            break;
                        }
                        else
                        {
                            // After more than 9 cell checks without a hit the pending tap is
                            // dropped.
                            if (counter > NumberOfRow * NumberOfColoumn)
                            {
                                counter = 0;
                                isTap = false;
                            }
                        }
                    }
                   
                }
                // The pending tap is always cleared after the scan, so a tap landing between cells
                // is simply discarded.
                isTap = false;
                
            }
        }
        /// <summary>
        /// Update the Coordinates 
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // A page counts as settled only when the offset is an exact multiple of the screen
            // width; for example X = -Device_Width gives case -1, page 2 and initialNumber_of_page
            // 9.
            if (isTweenUpdate && _tween.Location.X % Device_Width == 0)
            {
                switch ((int)(_tween.Location.X / Device_Width))
                {
                    case -1: isTweenUpdate = false; currentPage = 2; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case 0 : isTweenUpdate = false; currentPage = 1; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case -2 : isTweenUpdate = false; currentPage = 3; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case -3: isTweenUpdate = false; currentPage = 4; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case -4: isTweenUpdate = false; currentPage = 5; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case -5: isTweenUpdate = false; currentPage = 6; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case -6: isTweenUpdate = false; currentPage = 7; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case -7: isTweenUpdate = false; currentPage = 8; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    case -8: isTweenUpdate = false; currentPage = 9; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                    // Other offsets use the same rule as the listed cases: page = |X /
                    // Device_Width| + 1.
                    default: isTweenUpdate = false; currentPage = Math.Abs((int)(_tween.Location.X / Device_Width)) + 1; initialNumber_of_page = (currentPage - 1) * NumberOfRow * NumberOfColoumn; break;
                }
            }
            // The highlight turns 5 degrees per Update and wraps to stay within 0 to 359.
            rotation += 5;
            rotation %= 360;
            // Gestures are read before checkTapping, so a tap stored this frame is mapped to a
            // cell in the same frame.
            updateLevel(gameTime);
            checkTapping();
            base.Update(gameTime);
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draw the Items on the screen 
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Draw the background image
            spriteBatch.Draw(GamePlay.Instance._assets[6], new Vector2((Device_Width - GamePlay.Instance._assets[6].Width) / 2,(Device_Height - GamePlay.Instance._assets[6].Height) / 2), Color.White);

            // Draw the items 
            DrawItems();
            // The same banner is drawn at the top, flipped vertically, and at the bottom, both
            // centered and scaled to 0.67.
            spriteBatch.Draw(GamePlay.Instance._assets[7], new Vector2(Device_Width / 2, 50), null, Color.White, 0, new Vector2(GamePlay.Instance._assets[7].Width / 2, GamePlay.Instance._assets[7].Height / 2), 0.67f, SpriteEffects.FlipVertically, 0);
            spriteBatch.Draw(GamePlay.Instance._assets[7], new Vector2(Device_Width / 2, 780), null, Color.White, 0, new Vector2(GamePlay.Instance._assets[7].Width / 2, GamePlay.Instance._assets[7].Height / 2), 0.67f, SpriteEffects.None, 0);



            title = "Purchase Ball";
            // The title is drawn at scale 0.7, so its measured width is scaled by the same factor
            // before centering.
            spriteBatch.DrawString(GameScreen.gameFont, title, new Vector2((Device_Width -0.7f * gameFont.MeasureString(title).X)/2f, 30), GamePlay.Instance._fontColor, 0f, new Vector2(0f,0f), 0.7f, SpriteEffects.None, 0);

            // Draw the Total Coins
            spriteBatch.Draw(GamePlay.Instance._assets[11], new Vector2(331,730), Color.White);
            spriteBatch.Draw(GamePlay.Instance._assets[8], new Vector2(384, 785), null, Color.White, 0, new Vector2(GamePlay.Instance._assets[17].Width / 2, GamePlay.Instance._assets[17].Height / 2), 0.65f, SpriteEffects.None, 0);
            spriteBatch.DrawString(GameScreen.gameFont, MainPage.TotalCoins + "", new Vector2(372, 744), GamePlay.Instance._fontColor, 0, new Vector2(0,0), 0.3f, SpriteEffects.None, 0);

            // Back button drawn from a source rectangle in MainPage's sprite sheet at the
            // rectangle tested in updateLevel.
            spriteBatch.Draw(MainPage.Instance._images, new Rectangle(15, 723, 70, 70), GamePlay.Instance._sprites["game_btn_back"]._source, Color.White);

            // One dot per page 38 px apart, with a second image over the dot of the current page.
            for (int i = 0; i < noOfPages; i++)
            {
                spriteBatch.Draw(GamePlay.Instance._assets[16], new Vector2(220 + i * 38, 740), Color.White);
                if (i + 1 == currentPage)
                {
                    spriteBatch.Draw(GamePlay.Instance._assets[18], new Vector2(220 + i * 38, 740), Color.White);
                }
            }

            // The dialog is drawn after everything else so that it covers the grid.
            if (is_confirm_dialog)
            {
                DrawConfirmDialog();
            }
            base.Draw(gameTime);

        }

        private void DrawConfirmDialog()
        {
            // Dims the whole screen with black at 75% opacity behind the dialog.
            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0, Device_Width, Device_Height), Color.Black * 0.75f);
            spriteBatch.Draw(GamePlay.Instance._assets[22], new Vector2((Device_Width - GamePlay.Instance._assets[22].Width)/2,(Device_Height - GamePlay.Instance._assets[22].Height)/2), Color.White);
            spriteBatch.DrawString(GameScreen.gameFont, "Confirm Purchase", new Vector2((Device_Width - 0.35f * gameFont.MeasureString("Confirm Purchase").X) / 2, 230), GamePlay.Instance._fontColor, 0, new Vector2(0f, 0f), 0.35f, SpriteEffects.None, 0);
            spriteBatch.DrawString(GameScreen.gameFont, "Are you sure to purchase\n        this Ball?", new Vector2((Device_Width - 0.35f  * gameFont.MeasureString("Are you sure to purchase\n       this Ball?").X) / 2, 290), GamePlay.Instance._fontColor, 0, new Vector2(0, 0), 0.35f, SpriteEffects.None,0);
            // Spinning highlight behind the ball, using the same rotation as the grid's selected
            // ball.
            spriteBatch.Draw(GamePlay.Instance._assets[19], new Vector2(Device_Width / 2, Device_Height / 2 + 10),null, Color.White, MathHelper.ToRadians(rotation),new Vector2(GamePlay.Instance._assets[19].Width / 2, GamePlay.Instance._assets[19].Height / 2), 0.7f, SpriteEffects.None, 0f);
            // The ball sprite comes from the atlas in asset 5, with source rectangle, angle and
            // origin looked up by "ball_" plus ball_to_purchase.
            spriteBatch.Draw(GamePlay.Instance._assets[5], new Vector2(Device_Width / 2, Device_Height / 2 + 10), GamePlay.Instance._sprites["ball_" + ball_to_purchase]._source, Color.White,GamePlay.Instance._sprites["ball_" + ball_to_purchase].angle, GamePlay.Instance._sprites["ball_" + ball_to_purchase].center, 0.85f, SpriteEffects.None, 0);
            for (int i = 0; i < 2; i++)
            {
                // Assets 23 and 24 are the two dialog buttons, drawn at the corners of the hit
                // areas used in updateLevel.
                spriteBatch.Draw(GamePlay.Instance._assets[23+i], new Rectangle(130 + i * 140, 470, 85, 85), Color.White);
            }
            // Price of the ball awaiting confirmation, drawn in black at a fixed spot.
            spriteBatch.DrawString(GameScreen.gameFont,price_per_ball[ball_to_purchase]+"",new Vector2(305,524),Color.Black,0,new Vector2(0,0),0.25f,SpriteEffects.None,0);
        }
        /// <summary>
        /// Drawing the List of items are currently in the list
        /// </summary>
        public void DrawItems()
        {
            Texture2D ballImage = GamePlay.Instance._assets[20];
            int ballIndex=0;
            // Draws every page each frame rather than just the visible one, so both pages appear
            // during a slide.
            for (int k = 0; k < noOfPages; k++)
            {
                for (int i = 0; i < NumberOfRow; i++)
                {
                    for (int j = 0; j < NumberOfColoumn; j++)
                    {
                        // Each page is shifted by k screen widths plus the scroll offset, so with
                        // X = -Device_Width page 2 starts at the left edge.
                        levelButtonPosition.X = k * Device_Width + xGap + (button_width + xGapBetweenButtons) * j + _tween.Location.X;
                        levelButtonPosition.Y = ygap + (button_height + yGapBetweenButtons) * i;

                        // The cell background is drawn even for cells that get no ball.
                        spriteBatch.Draw(ballImage, levelButtonPosition, Color.White);
                        // ballIndex counts drawn cells across all pages. Only indexes 0 to 20 get a
                        // ball and label. Two pages of 9 cells bring ballIndex up to
                        // 17.
                        if (ballIndex <= 20)
                        {

                            // Owned balls show SELECT or SELECTED with a spinning highlight.
                            // Unowned balls show the coin icon and price_per_ball[ballIndex].
                            if (MainPage._new_info_list.ContainsKey("ball_" + (ballIndex)))
                            {
                                // The selected ball gets a SELECTED label and the spinning
                                // highlight; other owned balls show SELECT.
                                if (MainPage.selected_ball == ballIndex)
                                {
                                    spriteBatch.DrawString(GameScreen.gameFont, "SELECTED",  levelButtonPosition + new Vector2((button_width - 0.25f * gameFont.MeasureString("SELECTED").X) / 2f, 134), Color.White, 0f, new Vector2(0, 0), 0.25f, SpriteEffects.None, 0);
                                    spriteBatch.Draw(GamePlay.Instance._assets[19], levelButtonPosition + new Vector2(button_width/2,67), null, Color.White, MathHelper.ToRadians(rotation),new Vector2(GamePlay.Instance._assets[19].Width/2,GamePlay.Instance._assets[19].Height/2), 0.55f, SpriteEffects.None, 0);
                                }
                                else
                                {
                                    spriteBatch.DrawString(GameScreen.gameFont, "SELECT", levelButtonPosition+ new Vector2((button_width - 0.25f * gameFont.MeasureString("SELECT").X)/2f,134), Color.White, 0f, new Vector2(0, 0), 0.25f, SpriteEffects.None, 0);
                                }
                            }
                            else
                            {
                                // Unowned balls show a coin icon and their price at fixed offsets
                                // inside the cell.
                                spriteBatch.Draw(GamePlay.Instance._assets[8], levelButtonPosition + new Vector2(40, 145), null, Color.White, 0, new Vector2(GamePlay.Instance._assets[8].Width / 2, GamePlay.Instance._assets[8].Height / 2), 0.625f, SpriteEffects.None, 0);
                                spriteBatch.DrawString(GameScreen.gameFont, price_per_ball[ballIndex] + "", levelButtonPosition + new Vector2(65, 129), Color.White, 0, new Vector2(0,0), 0.4f, SpriteEffects.None, 0);
                            }
                            // Ball sprite centered horizontally in the cell, 67 px down, at scale
                            // 0.55, from the same atlas as the dialog.
                            spriteBatch.Draw(GamePlay.Instance._assets[5], levelButtonPosition + new Vector2(button_width / 2, 67), GamePlay.Instance._sprites["ball_" + ballIndex]._source, Color.White, GamePlay.Instance._sprites["ball_" + ballIndex].angle, GamePlay.Instance._sprites["ball_" + ballIndex].center, 0.55f, SpriteEffects.None, 0);
                             // Advances only when a ball was drawn, so cell order across pages
                             // matches the k - 1 index used in checkTapping.
                             ballIndex++; 
                        }
                                                            
                    }
                }
            }

        }
        #endregion
    }
}
