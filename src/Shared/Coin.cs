/*
 * Runs the coin-collect animation. Initialize spawns the requested coins at screen centre and
 * starts a staggered tween for each one toward the counter at (53, 51 + y_gap). Update counts a
 * coin and removes it once its tween lands exactly on that point. While any coins remain, Draw
 * shows a dimmed overlay with the counter and the flying coins.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using static Microsoft.Xna.Framework.Vector2;

namespace Shared
{
    public class Coin:StaticThing
    {
        int coinCount;
        float rotate;
        int y_gap;
        List<TweenAccesors.TweenTexture2D> _coins = new List<TweenAccesors.TweenTexture2D>();

        public Coin()
        {
        }

        public void Initialize(int number_of_coins, ScreenManager screenManager)
        {
            y_gap = 20;
            // The counter starts below the total by the number of coins in flight and rises by one
            // per arrival. For example, with 100 total and 5 coins it shows 95 and ends on 100.
            coinCount = MainPage.TotalCoins-number_of_coins;
            _coins.Clear();
            for (int i = 0; i < number_of_coins; i++)
            {
                _coins.Add(new TweenAccesors.TweenTexture2D(GamePlay.Instance._assets[8], new Vector2(GamePlay.Instance.Device_Width / 2, GamePlay.Instance.Device_Height / 2), new Vector2(0.85f, 0.85f), 0, Color.White, ""));
            }

            float delay = 0;
            for (int i = 0; i < _coins.Count; i++)
            {
                // Each coin moves to the counter over 1.5 with easeInBack. In parallel, a sequence
                // drives a second pair of values to 1.2 over 0.5 and then back to 1 over 1.
                TweenEngine.Timeline
            .createParallel()
            .beginParallel()
                .beginSequence()
                    .push(TweenEngine.Tween.to(_coins[i], 3, 0.5f)
                        .target(1.2f, 1.2f)
                        .ease(TweenEngine.TweenEquations.easeNone))
                    .push(TweenEngine.Tween.to(_coins[i], 3, 1f)
                        .target(1,1)
                        .ease(TweenEngine.TweenEquations.easeNone))
                .end()
                .push(TweenEngine.Tween.to(_coins[i], 1, 1.5f).target(53, 51+y_gap).ease(TweenEngine.TweenEquations.easeInBack))
            .end().Delay(delay)
            .start(screenManager.tweenManager);
                // Each coin starts 0.2 after the one before, so with 5 coins the last one begins
                // at 0.8.
                delay += 0.2f;
            }
        }

        public void Update(ScreenManager screenManager)
        {
            if (_coins.Count > 0)
            {
                for (int i = 0; i < _coins.Count; i++)
                {
                    // Arrival is detected by an exact match with the tween's end point, which the
                    // same expression in Initialize defines; changing one without the other means
                    // coins are never counted.
                    if (_coins[i].getPosition() == new Vector2(53, 51+y_gap))
                    {
                        GamePlay.Instance._coin_sound.PlaySound();
                        coinCount++;
                        // The tween is killed before removal, so the manager no longer drives a
                        // coin that has left the list.
                        screenManager.tweenManager.killTarget(_coins[i]);
                        _coins.RemoveAt(i);
                        // Keeps the coin shifted into slot i from being skipped.
                        i--;
                    }
                }
                rotate+=1f;
                rotate %= 360;
            }
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont Bitmap_Font, ScreenManager screenManager)
        {
            if (_coins.Count > 0)
            {
                // A 70% black overlay covers the whole screen behind the counter and the coins.
                spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0, GamePlay.Instance.Device_Width, GamePlay.Instance.Device_Height), Color.Black * 0.7f);

                spriteBatch.Draw(GamePlay.Instance._assets[11], new Rectangle(10, 7 + y_gap, (int)(GamePlay.Instance._assets[11].Width * 1.25), (int)(GamePlay.Instance._assets[11].Height * 1.25)), Color.White);

                spriteBatch.Draw(GamePlay.Instance._assets[8], new Vector2(21f, 22 + y_gap), Color.White);
                spriteBatch.DrawString(Bitmap_Font, coinCount + "", new Vector2(70f, 20 + y_gap), GamePlay.Instance._fontColor, 0f, new Vector2(0f, 0f), 0.5f, SpriteEffects.None, 0f);

                for (int i = 0; i < _coins.Count; i++)
                {
                    // The origin is the image centre, so getPosition() is the coin's centre and
                    // the coin scales around that point.
                    spriteBatch.Draw(_coins[i]._image, _coins[i].getPosition(), null, _coins[i].getColor(), 0f, new Vector2(_coins[i]._image.Width / 2, _coins[i]._image.Height / 2), _coins[i].getScale(), SpriteEffects.None, 0f);
                }
            }
        }
    }
}
