/*
 * Moves, spins and fades a single textured particle. Each Update call adds the velocity to the
 * position, adds the angular velocity to the angle, lowers transparency by 0.01 and counts TTL
 * down by one. Draw renders the texture tinted by the color times the current transparency.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Shared
{
    public class Particle:StaticThing
    {
        public Texture2D Texture { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Velocity { get; set; }
        public float Angle { get; set; }
        public float AngularVelocity { get; set; }
        public Color Color { get; set; }
        public float Size { get; set; }
        public int TTL { get; set; }
        private float time = 2.0f;
        public float transparency;

        public Particle(Texture2D texture
                    , Vector2 position
                    , Vector2 velocity
                    , float angle
                    , float angularVelocity
                    , Color color
                    , float size
                    , int ttl)
        {
            Texture = texture;
            Position = position;
            Velocity = velocity;
            Angle = angle;
            AngularVelocity = angularVelocity;
            Color = color;
            Size = size;
            TTL = ttl;
            transparency = 1f;

        }

        public void Update()
        {
            TTL--;
            Position += Velocity;
            Angle += AngularVelocity;
            // Starting at 1, transparency reaches about zero after 100 updates; nothing here stops
            // it from going below zero.
            transparency -= 0.01f;
        }

        public void Draw(SpriteBatch spriteBatch,Vector2 extraPosition)
        {
            spriteBatch.Draw(Texture
                            , Position
                            , null
                            , Color * transparency
                            , Angle
                            , new Vector2(Texture.Width / 2, Texture.Height / 2)
                            , Size
                            , SpriteEffects.None
                            , 0f);
        }
    }
}
