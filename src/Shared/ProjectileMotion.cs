/*
 * Animates a tile flung out of a board cell. The constructor starts it at the cell's center, and
 * valuesformation replaces the passed angle with a random one from 0 to 179 degrees, with speed
 * 10. Each Update spins the tile unless the cell held a star, then calls projectile_loop. That
 * step moves the tile by the current velocity and pulls it down by 1.5. Once its Y reaches 850,
 * the tile removes itself from GamePlay's projectile list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Shared
{
    class ProjectileMotion : StaticThing
    {
        private string tileName;
        private Vector2 position;

        /// <summary>
        /// Used only by getX and getY; the per-frame step uses power instead.
        /// </summary>
        int vel;

        const double g = 50;
        float angle;
        float rotation;
        float rotationSpeed;
        float x, y;
        public float currX, currY;

        double theta1;

        float velocity_x;
        float velocity_y;

        bool isRotate;
        private float _rotateAngle;
        bool isStar;

        /// <summary>
        /// Launch speed used by valuesformation: each component is this times the cosine or sine of
        /// the angle.
        /// </summary>
        int power = 10;

        public ProjectileMotion(string inTileName, int _row, int _col, int velocity, float angle, float inRotationSpeed, int delay = 0)
        {
            tileName = inTileName;

            vel = velocity;
            this.angle = angle;

            x = GamePlay.leftGap + (_col * GamePlay.imageWidth) + GamePlay.imageWidth / 2;
            y = GamePlay.upperGap + (_row * GamePlay.imageHeight) + GamePlay.imageHeight / 2;
            valuesformation((int)x, (int)y);

            rotationSpeed = inRotationSpeed;
            // Rotation and star flags and the rotation angle are copied from the source cell at
            // creation, so the overlays match the tile as it was on the board.
            isRotate = GamePlay.Instance._rotationMatrix[_row, _col];
            isStar = GamePlay.Instance._starMatrix[_row, _col];
            _rotateAngle = GamePlay.Instance._rotationValueMatrix[_row, _col];
        }

        public void Update()
        {
            if (isStar == false)
            {
                rotation += rotationSpeed;
            }


            projectile_loop();

        }

        public int getX(double time)
        {
            // Convert.ToInt16 rounds to the nearest integer with ties to even, and throws
            // OverflowException outside the Int16 range.
            return Convert.ToInt16(vel * Math.Cos(theta1) * time);
        }

        public int getY(double time)
        {
            // y = (P*sin(a)- (g*(t^2)/2))
            return Convert.ToInt16(vel * Math.Sin(theta1) * time) - Convert.ToInt16(g * Math.Pow(time, 2.0) / 2);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(GamePlay.Instance._texblocks, new Vector2(position.X, position.Y), new Rectangle(GamePlay.Instance._sprites[tileName]._source.X, GamePlay.Instance._sprites[tileName]._source.Y, GamePlay.Instance._sprites[tileName]._source.Width, GamePlay.Instance._sprites[tileName]._source.Height),
                                Color.White, GamePlay.Instance._sprites[tileName].angle + rotation, GamePlay.Instance._sprites[tileName].center, GamePlay.Instance._blockScale, SpriteEffects.None, 0f);

            if (isRotate)
            {
                // The rotation marker turns by the saved cell angle plus the spin gathered in
                // flight.
                spriteBatch.Draw(GamePlay.Instance._assets[4], new Vector2(position.X, position.Y), null, Color.White, MathHelper.ToRadians(_rotateAngle) + rotation, new Vector2(GamePlay.Instance._assets[4].Width / 2, GamePlay.Instance._assets[4].Height / 2),
                                                        GamePlay.Instance._blockScale * 0.65f, SpriteEffects.None, 0f);
            }

            if (isStar)
            {
                spriteBatch.Draw(LevelPage.Instance._levelPage, new Vector2(position.X + GamePlay.Instance._listOfStarPositions[tileName].X, position.Y + GamePlay.Instance._listOfStarPositions[tileName].Y), new Rectangle(GamePlay.Instance._sprites["star" + 0]._source.X, GamePlay.Instance._sprites["star" + 0]._source.Y, GamePlay.Instance._sprites["star" + 0]._source.Width, GamePlay.Instance._sprites["star" + 0]._source.Height),
                                Color.White, GamePlay.Instance._sprites["star" + 0].angle + rotation, GamePlay.Instance._sprites["star" + 0].center, 0.3f * GamePlay.Instance._blockScale, SpriteEffects.None, 0f);
            }

        }

        public void valuesformation(int x, int y)
        {
            currX = x;
            currY = y;
            // Random.Next(180) returns 0 to 179, so the launch direction ranges from straight
            // right through up to nearly straight left.
            angle = GamePlay.ran.Next(180);
            theta1 = (Math.PI * angle) / 180;

            float cosValue = (float)Math.Cos(theta1);
            float sinValue = (float)Math.Sin(theta1);

            velocity_x = cosValue * power;
            velocity_y = sinValue * power;
        }

        public void projectile_loop()
        {
            // Positions are truncated to whole pixels each frame. At 30 degrees, velocity_x is
            // 8.66, but a whole-number start moves only 8 pixels per frame.
            position.X = (int)(currX + velocity_x);
            // Y is subtracted because screen Y grows downward; at 90 degrees the tile first rises
            // 10, then 8.5, 7, and so on, and starts falling after about 7 frames.
            position.Y = (int)(currY - velocity_y);

            currX = position.X;
            currY = position.Y;

            velocity_y -= 1.5f;

            if (position.Y >= 850)
                GamePlay.Instance.listOfProjectileStone.Remove(this);
        }
    }
}
