/*
 * Animated star that pops in after a delay measured in calls, then plays a glow behind itself.
 * There are two update paths. UpdateForGame runs its own tween timelines on the screen manager's
 * tween manager, while Movement hands the tweens to GamePlay.UpdateStar and adds a burst effect
 * and a sound. After Start, both count calls up to maxDelay, then wait for the star's scale to
 * equal _FinalScale exactly before switching to the glow phase. Reset returns the star to its
 * state before Start.
 */
namespace Shared
{
    #region Using Statements
    using TweenAccesors;
    using TweenEngine;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    #endregion


    class Star : StaticThing
    {

        /// <summary>
        /// Set when the glow phase begins. After that UpdateForGame does nothing, and Movement only
        /// updates the burst.
        /// </summary>
        bool isAnimation = false;

        private int delay;

        private TweenTexture2D _star;
        private TweenTexture2D _backAnimation;
        private int maxDelay;
        private bool isUpdate;
        private int _starNum;
        Vector2 _FinalScale;

        BurstAnimation bursts;

        public Star(Vector2 inInitial, float rotation, int _delay,Vector2 _finalScale, int _starNumber)
        {
            maxDelay = _delay;
            _FinalScale = _finalScale;
            // _star begins at scale zero, so it is invisible until the delay runs out.
            // _backAnimation uses the same texture, placed at the star's position at the final
            // scale.
            _star = new TweenTexture2D(GamePlay.Instance._assets[17], inInitial, Vector2(0f, 0f), rotation, Color.White, "");
            _backAnimation = new TweenTexture2D(GamePlay.Instance._assets[17], _star.getPosition(), _FinalScale, 0f, Color.White, "");
            isUpdate = false;
            _starNum = _starNumber;
        }
        /// <summary>
        /// Restores the pre-Start state: not counting, star at scale zero, and the glow fully
        /// transparent. Any existing burst is kept but is not drawn until isAnimation is set again.
        /// </summary>
        public void Reset()
        {
            isAnimation = false;
            isUpdate = false;
            delay = 0;
            _star.setScale(0f, 0f);
            _backAnimation.setScale(_FinalScale.X, _FinalScale.Y);
            _backAnimation.setTransparency(0f);
        }
        public Vector2 getScale()
        {
            return _star.getScale();
        }

        public void Start()
        {
            isUpdate = true;
        }

        public void Shrink(ScreenManager _screenManager)
        {
            // Shrink and Evolve each start a half-second tween of the same kind on the star at
            // once, with targets 0 and 0.53.
            Tween.to(_star, 3, 0.5f).target(0f, 0f).ease(TweenEquations.easeNone).Delay(0f).start(_screenManager.tweenManager);
        }
        public void Evolve(ScreenManager _screenManager)
        {

            Tween.to(_star, 3, 0.5f).target(0.53f, 0.53f).ease(TweenEquations.easeNone).Delay(0f).start(_screenManager.tweenManager);
        }


        public void UpdateForGame(ScreenManager _screenManager)
        {

            if (isUpdate && isAnimation==false)
            {
                if (delay < maxDelay)
                {
                    delay++;
                    // Example: with maxDelay 10, the pop-in starts on the tenth call after Start.
                    // The star snaps to scale 1 with rotation 2π radians, then two parallel
                    // quarter-second tweens run, one toward the final scale pair and one toward 0.
                    if (delay == maxDelay)
                    {
                        _star.setScale(1f, 1f);
                        _star.setRotation(MathHelper.ToRadians(360));


                        Timeline.createParallel().beginParallel().
                         push(Tween.to(_star, 3, 0.25f).target(_FinalScale.X, _FinalScale.Y).ease(TweenEquations.easeNone))
                         .push(Tween.to(_star, 4, 0.25f).target(0f).ease(TweenEquations.easeNone))
                         .end().Delay(0f).start(_screenManager.tweenManager);


                    }
                }
                else if(_star.getScale()==_FinalScale)
                {
                    // Reached on later calls once delay equals maxDelay. The glow starts only when
                    // the tweened scale equals _FinalScale exactly, because Vector2 equality
                    // compares components exactly.
                    delay = 0;
                    isAnimation = true;

                    // The glow starts opaque at the final scale. Over half a second, one tween
                    // runs toward 1,1 and another toward 0,0.
                    _backAnimation.setScale(_FinalScale.X , _FinalScale.Y );
                    _backAnimation.setTransparency(1f);
                    Timeline.createParallel().beginParallel()
                    .push(Tween.to(_backAnimation, 3, 0.5f).target(1f, 1f).ease(TweenEquations.easeNone))
                    .push(Tween.to(_backAnimation, 5, 0.5f).target(0f, 0f).ease(TweenEquations.easeNone))
                    .end().Delay(0f).start(_screenManager.tweenManager);
                }
            }
        }

        /// <summary>
        /// Advances the same delay counter as UpdateForGame, so calling both in one frame advances
        /// it twice.
        /// </summary>
        public void Movement()
        {
            
            if (isUpdate)
            {
                if(isAnimation)
                {
                    bursts.Update(-1);
                }
                else
                {
                    if (delay < maxDelay)
                    {
                        delay++;
                        if (delay == maxDelay)
                        {
                            GamePlay.Instance.UpdateStar(_star,_FinalScale,false);
                        }
                    }
                    else if (_star.getScale() == _FinalScale)
                    {
                        delay = 0;
                        isAnimation = true;
                        GamePlay.Instance.UpdateStar(_backAnimation, Vector2(2.5f, 2.5f), true);
                        // The burst is created only here, when the glow starts; Draw skips it
                        // until then.
                        bursts = new BurstAnimation(_star.getPosition(),Color.White ,50, 1, 0.01f, 17);
                        // isAnimation was just set, so the sound plays once per run.
                        GamePlay.Instance._star_sound.PlaySound();
                    }
                }


            }
        }

        /// <summary>
        /// Draws the glow first, behind the star, using the star texture's center as origin, and
        /// offsets both by _extra. The star is drawn on every call, even at scale zero before its
        /// delay ends.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch,Vector2 _extra)
        {
            if(isAnimation)
            {
                spriteBatch.Draw(_backAnimation._image, _backAnimation.getPosition()+_extra, null, _backAnimation.getColor(), _backAnimation.getRotation(),
                       Vector2(_star._image.Width / 2, _star._image.Height / 2), _backAnimation.getScale(), SpriteEffects.None, 0);

                if(bursts!=null)
                {
                    bursts.Draw(spriteBatch);
                }
            }


                spriteBatch.Draw(_star._image, _star.getPosition()+_extra, null, _star.getColor(), _star.getRotation(),
                       Vector2(_star._image.Width / 2, _star._image.Height / 2), _star.getScale(), SpriteEffects.None, 0);

        }
    }
}
