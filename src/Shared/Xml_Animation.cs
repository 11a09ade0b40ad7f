/*
 * Frame-by-frame sprite animation whose frames are sprite table entries named by a prefix plus a
 * number. The constructor picks the prefix, frame range, delay and texture from the animation
 * name. UpdateTillEnd or UpdateContinuous advances the frame index, and Draw looks up the current
 * frame in GamePlay.Instance._sprites.
 */
namespace Shared
{
    #region Using Statements
        using Microsoft.Xna.Framework;
        using Microsoft.Xna.Framework.Graphics;
    #endregion

    class Xml_Animation  : StaticThing
    {

        private int index;
        private int maxdelay = 3;

        private int maxIndex;
        private int delay;
        private Texture2D texture;
        private string animation_name;
        private int start_index;

        private static string _image_name ="";
        /// <summary>
        /// "coin" frames are named fly_coin_1 to fly_coin_7 and drawn from asset 5. "logo" frames
        /// run from logo1 to logo12 on the screen manager's blank texture. Any other name leaves
        /// both indexes at 0 and no texture.
        /// </summary>
        public Xml_Animation(string _animation_name)
        {
            animation_name = _animation_name;
            switch (_animation_name)
            {
                case "logo":
                    start_index=1;
                    maxIndex = 12;
                    maxdelay = 38;
                    texture = ScreenManager._instance.blank;
                    break;
                case "coin":
                    animation_name = "fly_coin_";
                    start_index = 1;
                    maxIndex = 7;
                    maxdelay = 2;
                    texture = GamePlay.Instance._assets[5];
                    break;
            }

            index = start_index;

        }

        /// <summary>
        /// The index moves once every maxdelay + 1 calls; for the coin, with delay 2, that is every
        /// third call. Returns true once a full delay has passed on the last frame, and again every
        /// maxdelay + 1 calls after that.
        /// </summary>
        public bool UpdateTillEnd()
        {
            if (delay < maxdelay)
            {
                delay++;
            }
            else
            {

                delay = 0;
                if(index < maxIndex)
                {
                    index++;
                }
                else
                {
                    return true;
                }

            }


            return false;
        }

        public void UpdateContinuous()
        {
            if(delay < maxdelay)
            {
                delay++;
            }
            else
            {
                delay = 0;
                if (index < maxIndex)
                {
                    index++;
                }
                else
                {
                    // Wraps back to the first frame after the last frame's delay, so the animation
                    // loops without end.
                    index = start_index;
                }
            }

        }

        public void Draw(SpriteBatch spriteBatch, float rotation, Vector2 position, float scale)
        {

            // This scratch name is shared by all instances and rebuilt before each lookup. The
            // caller's rotation is added to the frame's own angle.
            _image_name = animation_name + index;
            spriteBatch.Draw(texture, position,
                                            new Rectangle(GamePlay.Instance._sprites[_image_name]._source.X, GamePlay.Instance._sprites[_image_name]._source.Y, 
                                                          GamePlay.Instance._sprites[_image_name]._source.Width, GamePlay.Instance._sprites[_image_name]._source.Height),
                                            Color.White,
                                            GamePlay.Instance._sprites[_image_name].angle + rotation,
                                            GamePlay.Instance._sprites[_image_name].center,
                                            scale, SpriteEffects.None, 0.0f);
        }



    }
}
