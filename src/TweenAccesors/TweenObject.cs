using Microsoft.Xna.Framework;
using TweenEngine;

namespace TweenAccesors
{
    /// <summary>
    /// A point moved by tweens (panel slides, page flicks); Equation is the easing the screen
    /// manager's UpdateTween uses for it.
    /// </summary>
    public class TweenObject
    {
        public Vector2 Location;
        public TweenEquation Equation = TweenEquations.easeNone;
    }
}
