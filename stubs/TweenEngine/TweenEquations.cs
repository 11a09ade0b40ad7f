// Part of the TweenEngine replacement: the easing curves the game names, as Robert Penner's
// easing functions of progress 0..1.
using System;

namespace TweenEngine
{
    public class TweenEquation
    {
        readonly Func<float, float> curve;
        public TweenEquation(Func<float, float> curve) { this.curve = curve; }
        public float compute(float t) { return curve(t); }
    }

    public static class TweenEquations
    {
        const float Back = 1.70158f;

        public static readonly TweenEquation easeNone = new TweenEquation(t => t);
        public static readonly TweenEquation easeInSine = new TweenEquation(t => 1 - (float)Math.Cos(t * Math.PI / 2));
        public static readonly TweenEquation easeInBack = new TweenEquation(t => t * t * ((Back + 1) * t - Back));
        public static readonly TweenEquation easeOutBack = new TweenEquation(t => { t -= 1; return t * t * ((Back + 1) * t + Back) + 1; });
        public static readonly TweenEquation easeOutElastic = new TweenEquation(t =>
            t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1));
        public static readonly TweenEquation easeInOutElastic = new TweenEquation(t =>
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            double s = 0.45 / 4, p = 0.45;
            t *= 2;
            if (t < 1) return (float)(-0.5 * Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - s) * (2 * Math.PI) / p));
            return (float)(Math.Pow(2, -10 * (t - 1)) * Math.Sin((t - 1 - s) * (2 * Math.PI) / p) * 0.5 + 1);
        });
    }
}
