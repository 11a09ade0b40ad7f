/*
 * Base class giving subclasses Rectangle and Vector2 helpers that fill one shared static scratch
 * value. Both are structs returned as copies, so callers can keep the results.
 */
namespace Shared
{
    using Microsoft.Xna.Framework;
        
    public class StaticThing
    {
        private static Rectangle rect = new Rectangle(0, 0, 0, 0);
        private static Vector2 vect = new Vector2(0, 0);

        public Rectangle Rectangle(int x, int y, int width, int height)
        {
            rect.X = x;
            rect.Y = y;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        public Vector2 Vector2(float x, float y)
        {
            vect.X = x;
            vect.Y = y;
            return vect;
        }
    }
}
