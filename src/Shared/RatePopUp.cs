/*
 * Shows a singleton "rate us" box that slides in from 500 pixels above the center. ReInitialize
 * sets the offset and starts the tween. Update ignores taps until the offset is exactly zero, then
 * kills the tween and accepts taps. Each button closes the box, and the right one also asks
 * FeedbackHelper for a review. Draw adds the same offset to every element, so the whole box moves
 * as one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Shared.Helpers;
using System;
using TweenEngine;

namespace Shared
{
    class RatePopUp : GameScreen
    {
        static RatePopUp _instance;
        TweenAccesors.TweenObject _tween;
        /// <summary>
        /// can_touch_detect gates all tap handling.
        /// </summary>
        bool can_touch_detect, go_to_store;

        public static RatePopUp Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RatePopUp();
                }
                return _instance;
            }
        }

        public override void Initialize()
        {
            _tween = new TweenAccesors.TweenObject();
            base.Initialize();
        }

        public RatePopUp()
        {
            myGestureType = GestureType.Tap;
        }
        public override void ReInitialize()
        {
            go_to_store = false;
            can_touch_detect = false;
            _tween.Location = new Vector2(0, -500);
            _tween.Equation = TweenEngine.TweenEquations.easeOutBack;
            // Taps stay disabled until Update sees this offset land exactly on (0, 0).
            screenManager.UpdateTweenTarget(_tween, 1, 1f, 0f);
            base.ReInitialize();
        }


        public override void Update(GameTime gameTime)
        {
            // Exact float equality is used, so taps stay off until the tween lands on zero; the
            // tween is then killed so it can't move the box again.
            if (can_touch_detect == false && _tween.Location == new Vector2(0f, 0f))
            {
                can_touch_detect = true;
                screenManager.tweenManager.killTarget(_tween);
            }

            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    // Taps read before the box settles are consumed and discarded, not saved for
                    // later.
                    if (can_touch_detect)
                    {
                        // The left button, "may be later", only closes the box; once settled, its
                        // hit area is x 60 to 220 and y 500 to 560, matching where it is drawn.
                        if (screenManager.checkPoints(new Rectangle(60, 500 + (int)_tween.Location.Y, 160, 60)))
                        {
                            screenManager.swapScreen();
                            break;
                        }
                        // The right button, "rate now", closes the box first and then starts the
                        // review request.
                        if (screenManager.checkPoints(new Rectangle(265, 500 + (int)_tween.Location.Y, 160, 60)))
                        {
                            screenManager.swapScreen();
                            FeedbackHelper.Default.Review();
                            break;
                        }
                    }


                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Dims the screen behind to 20 percent brightness.
            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0, Device_Width, Device_Height), Color.Black * 0.8f);

            // The panel is drawn from its own center at the screen center plus the offset, scaled
            // by 1.25.
            spriteBatch.Draw(GamePlay.Instance._assets[22],
                            new Vector2(Device_Width / 2, Device_Height / 2) + _tween.Location, null, Color.White,
                            0,
                            new Vector2(GamePlay.Instance._assets[22].Width / 2, GamePlay.Instance._assets[22].Height / 2),
                            1.25f, SpriteEffects.None, 0f);


            spriteBatch.DrawString(gameFont, "RATE US",
                                new Vector2((Device_Width - gameFont.MeasureString("RATE US").X * 0.4f) / 2, 190) + _tween.Location,
                                Color.White, 0, new Vector2(0f), 0.4f, SpriteEffects.None, 0f);

            spriteBatch.DrawString(gameFont, "Enjoying Let Me Roll?",
                                new Vector2((Device_Width - GamePlay.Instance._assets[22].Width) / 2 + ((GamePlay.Instance._assets[22].Width - gameFont.MeasureString("Enjoying Let Me Roll?").X * 0.45f) / 2), (Device_Height - GamePlay.Instance._assets[22].Height) / 2 + 70) + _tween.Location,
                                Color.White, 0, new Vector2(0f), 0.45f, SpriteEffects.None, 0f);

            // The message is split on '#' into lines, drawn 22 pixels apart starting at y 360; a
            // message with two '#' marks gives lines at 360, 382 and 404.
            string[] feedback_message = FeedbackHelper.Default.Message.Split('#');
            for (int i = 0; i < feedback_message.Length; i++)
            {
                spriteBatch.DrawString(gameFont, feedback_message[i],
                              new Vector2((Device_Width - GamePlay.Instance._assets[22].Width) / 2 + ((GamePlay.Instance._assets[22].Width - gameFont.MeasureString(feedback_message[i]).X * 0.3f) / 2), 360 + (i * 22)) + _tween.Location,
                              Color.White, 0, new Vector2(0f), 0.3f, SpriteEffects.None, 0f);
            }
            string[] button_text = { "may be later", "rate now" };
            spriteBatch.Draw(GamePlay.Instance._assets[21], new Rectangle(60, 500 + (int)_tween.Location.Y, 160, 60), Color.White);
            // Each label is drawn twice. An orange copy one step larger is shifted one pixel left
            // and down, then a white copy goes on top to give a shadow edge.
            spriteBatch.DrawString(gameFont, button_text[0],
                new Vector2(60 + (160 - gameFont.MeasureString(button_text[0]).X * 0.38f) / 2 - 1, 514+1) + _tween.Location,
                Color.Orange, 0, new Vector2(0f), 0.38f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(gameFont, button_text[0],
                new Vector2(60 + (160 - gameFont.MeasureString(button_text[0]).X * 0.37f) / 2, 514) + _tween.Location,
                Color.White, 0, new Vector2(0f), 0.37f, SpriteEffects.None, 0f);

            spriteBatch.Draw(GamePlay.Instance._assets[21], new Rectangle(265, 500 + (int)_tween.Location.Y, 160, 60), Color.White);
            spriteBatch.DrawString(gameFont, button_text[1],
                new Vector2(265 + (160 - gameFont.MeasureString(button_text[1]).X * 0.46f) / 2 - 1, 512+1) + _tween.Location,
                Color.Orange, 0, new Vector2(0f), 0.46f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(gameFont, button_text[1],
                new Vector2(265 + (160 - gameFont.MeasureString(button_text[1]).X * 0.45f) / 2, 512) + _tween.Location,
                Color.White, 0, new Vector2(0f), 0.45f, SpriteEffects.None, 0f);
            base.Draw(gameTime);
        }
    }
}
