/*
 * Adapters that let tweens read and write values on two kinds of object. For a given tween type,
 * each getValues fills returnValues with the current value or values and returns how many it
 * wrote. The matching setValues writes back the new values in the same order. Vector2Accessor
 * works on one coordinate of a TweenObject's Location, and SpriteAccessor works on a
 * TweenTexture2D's position, scale, rotation or transparency through its getters and setters.
 */
using TweenEngine;

namespace TweenAccesors
{
    /// <summary>Tween types of a TweenObject: 0 moves Location.X, 1 moves Location.Y.</summary>
    public class Vector2Accessor : TweenAccessor<TweenObject>
    {
        public int getValues(TweenObject target, int tweenType, float[] returnValues)
        {
            // Every tween type other than 0 reads Location.Y, so an unknown type acts like 1, and
            // the count of 1 says only returnValues[0] was filled.
            returnValues[0] = tweenType == 0 ? target.Location.X : target.Location.Y;
            return 1;
        }

        public void setValues(TweenObject target, int tweenType, float[] newValues)
        {
            // This mirrors getValues: only type 0 writes X, every other type writes Y, and both
            // use newValues[0] alone.
            if (tweenType == 0)
                target.Location.X = newValues[0];
            else
                target.Location.Y = newValues[0];
        }
    }

    /// <summary>
    /// Tween types of a TweenTexture2D: 1 position, 2 centre position (the sprite is placed by its
    /// centre, so the same point), 3 scale, 4 rotation, 5 transparency.
    /// </summary>
    public class SpriteAccessor : TweenAccessor<TweenTexture2D>
    {
        public int getValues(TweenTexture2D target, int tweenType, float[] returnValues)
        {
            switch (tweenType)
            {
                // Types 1 and 2 share one pair, X then Y, and return 2; setValues reads the two
                // values back in that same order.
                case 1:
                case 2:
                    returnValues[0] = target.getPosition().X;
                    returnValues[1] = target.getPosition().Y;
                    return 2;
                case 3:
                    returnValues[0] = target.getScale().X;
                    returnValues[1] = target.getScale().Y;
                    return 2;
                case 4:
                    returnValues[0] = target.getRotation();
                    return 1;
                // Any type outside 1 to 4, including 0 and 5, reads transparency.
                default:
                    returnValues[0] = target.getTransparency();
                    return 1;
            }
        }

        public void setValues(TweenTexture2D target, int tweenType, float[] newValues)
        {
            switch (tweenType)
            {
                case 1:
                case 2:
                    target.setPosition(newValues[0], newValues[1]);
                    break;
                case 3:
                    target.setScale(newValues[0], newValues[1]);
                    break;
                case 4:
                    target.setRotation(newValues[0]);
                    break;
                // As in getValues, every unmatched type sets transparency, so a type always reads
                // and writes the same field.
                default:
                    target.setTransparency(newValues[0]);
                    break;
            }
        }
    }
}
