/*
 * Produces a one-shot particle burst: the constructor spawns 40 particles at one position, each
 * Update advances them and drops any whose TTL has run out, and Draw renders those left. When the
 * caller passes this burst's index in GamePlay.Instance.bursts, the burst removes itself from that
 * list once every particle has expired.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Shared
{
    public class BurstAnimation: StaticThing
    {
        public Vector2 position;
        public List<Particle> _listOfStars;
        public Color color;
        public float scale;
        float bubbleScale;
        int maxTTL=50;
        int maxDelay;
        int delay;
        int ListNumber;
        int texture_index;

        /// <summary>
        /// maxTTL must be at least 10, because Random.Next(10, maxTTL) throws when its upper bound
        /// is below the lower one.
        /// </summary>
        public BurstAnimation(Vector2 position, Color _color, int maxTTL, int Delay, float scale = 0.01f, int _texture =17)
        {
            
            this.position = position;
            _listOfStars = new List<Particle>();
            this.maxTTL = maxTTL;
            this.color = _color;
            this.scale = scale;
            maxDelay = Delay;
            texture_index = _texture;

            while (_listOfStars.Count < 40)
                _listOfStars.Add(GenerateNewParticle());


        }

        public void Update(int remove=-1)
        {
            for (int i = 0; i < _listOfStars.Count; i++)
            {
                _listOfStars[i].Update();
                if (_listOfStars[i].TTL <= 0)
                {
                    _listOfStars.RemoveAt(i);
                    // Steps back after RemoveAt so the particle shifted into slot i is not
                    // skipped.
                    i--;
                }
            }
            if (remove != -1)
            {
                if (_listOfStars.Count == 0)
                {
                    // The index must be this burst's current position in the list, because removal
                    // shifts every later burst down by one.
                    GamePlay.Instance.bursts.RemoveAt(remove);
                }
            }
        }

        private Particle GenerateNewParticle()
        {
            // Horizontal speed is uniform in [-4, 4) and vertical speed in [-14, 14), so the
            // spread is taller than it is wide.
            Vector2 velocity = new Vector2((float)(4 * (MainPage.ran.NextDouble() * 2 - 1)), (float)(14 * (MainPage.ran.NextDouble() * 2 - 1)));
            float angle = 0;
            float angularVelocity = 0;

            // Next(20) gives 0 to 19, so with the default scale of 0.01 a particle's scale is
            // between 0 and 0.19.
            float _scale = scale * GamePlay.ran.Next(20);

            // Lifetime is 10 to maxTTL - 1 updates, since the upper bound is excluded.
            int ttl = MainPage.ran.Next(10, maxTTL);

            return new Particle(GamePlay.Instance._assets[texture_index], position, velocity, angle, angularVelocity, color, _scale, ttl);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < _listOfStars.Count; i++)
                _listOfStars[i].Draw(spriteBatch, new Vector2(0f, 0f));
        }

        public Color ReturnColor(int index)
        {
            return Color.White;
        }

    }
}
