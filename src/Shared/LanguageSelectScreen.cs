/*
 * Provides a singleton overlay screen that dims the display with 40% black and consumes touch
 * input up to the first tap. It holds six culture codes and a static isLanguageSelect flag that
 * ReInitialize clears on every showing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using Shared.Helpers;
using Android.Content;
namespace Shared
{
    public class LanguageSelectScreen : GameScreen
    {
        /// <summary>
        /// Six two-letter ISO 639-1 language codes in a fixed order.
        /// </summary>
        public static String[] cultureStrings = new string[] { "en", "de", "es", "fr", "it", "pt" };
        private static LanguageSelectScreen _language;
        public static bool isLanguageSelect;
        public static LanguageSelectScreen Instance
        {
            get
            {
                if (_language == null)
                {
                    _language = new LanguageSelectScreen();
                }
                return _language;
            }
        }

        public override void ReInitialize()
        {
            isLanguageSelect = false;
            base.ReInitialize();
        }

        /// <summary>
        /// Public, so instances besides Instance can be created; no ad slots are shown and only
        /// taps are enabled.
        /// </summary>
        public LanguageSelectScreen()
            : base()
        {
            isBottomAddAvailable = false;
            isTopAddAvailable = false;
            myGestureType = GestureType.Tap;
        }
        public override void Draw(GameTime gameTime)
        {           
      
            
            // Opens and closes its own SpriteBatch pass around the dimming overlay.
            spriteBatch.Begin();

            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0,
                Device_Width, Device_Height), Color.Black * 0.4f);
            
                for(int i=0;i<2;i++)
            {
                String s = wordsList[i];
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }
        public override void Update(GameTime gameTime)
        {
            // Reads gestures until the first tap, then stops on either branch, leaving later
            // gestures queued for the next frame.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    if (!screenManager.isClickOnAdd())
                    {

                        break;
                    }
                    break;
                }
            }
            base.Update(gameTime);
        }
        public override void SetAdRectangle()
        {
            // The ad area spans the full width, 60 pixels tall, at the top.
            screenManager.adProviderRectangle = new Rectangle(0, 0, Device_Width, 60);
            base.SetAdRectangle();
        }
    }
    }
