using System;
using Microsoft.Xna.Framework;

namespace SpriteReader
{
    /// <summary>
    /// One frame of a sprite sheet, from its "{{x,y},{w,h}}" rectangle. A rotated frame is stored
    /// turned a quarter turn clockwise, so its area in the sheet is h wide and w high; angle turns
    /// it back upright when it is drawn around center.
    /// </summary>
    public class SpriteFrame
    {
        public Rectangle _source;
        public float angle;
        public Vector2 center;
        public bool rotated;

        public SpriteFrame(string frame, bool _rotated, bool trimmed)
        {
            string[] numbers = frame.Replace("{", "").Replace("}", "").Split(',');
            int x = Convert.ToInt32(numbers[0].Trim());
            int y = Convert.ToInt32(numbers[1].Trim());
            int width = Convert.ToInt32(numbers[2].Trim());
            int height = Convert.ToInt32(numbers[3].Trim());
            rotated = _rotated;
            if (rotated)
            {
                _source = new Rectangle(x, y, height, width);
                angle = -MathHelper.PiOver2;
            }
            else
            {
                _source = new Rectangle(x, y, width, height);
                angle = 0f;
            }
            center = new Vector2(_source.Width / 2f, _source.Height / 2f);
        }
    }
}
