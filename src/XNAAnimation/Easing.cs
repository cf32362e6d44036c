/*
 * Easing functions in the AnimationFunction form. Each one maps a time t in 0..d to a value that
 * goes from b to b + c. Animation calls them with b 0 and c 1, so the result is the fraction it
 * hands to Lerp. Each class groups the curves of one shape.
 */
using System;

namespace XNAAnimation
{
    /// <summary>
    /// Even pace.
    /// </summary>
    public static class Linear
    {
        public static float EaseNone(float t, float b, float c, float d)
        {
            // Example: t 1, b 0, c 1 and d 4 give 0.25.
            return c * t / d + b;
        }
    }

    /// <summary>
    /// Quarter circle: fast start, slow end.
    /// </summary>
    public static class Circular
    {
        public static float EaseOut(float t, float b, float c, float d)
        {
            // t becomes t/d - 1, in -1..0, so sqrt(1 - t²) rises from 0 to 1. At t = d/2 it gives
            // sqrt(0.75) ≈ 0.866, already past the middle.
            t = t / d - 1;
            return c * (float)Math.Sqrt(1 - t * t) + b;
        }
    }

    /// <summary>
    /// Draws back a little before going, and goes a little past before settling.
    /// </summary>
    public static class Back
    {
        const float Overshoot = 1.70158f;

        public static float EaseInOut(float t, float b, float c, float d)
        {
            float s = Overshoot * 1.525f;
            // t is now in half durations, 0..2. Below 1 is the first half. Past it, t is shifted
            // by 2 so the second half mirrors the first, lifted by 2, and ends at exactly b + c.
            t /= d / 2;
            if (t < 1)
                return c / 2 * (t * t * ((s + 1) * t - s)) + b;
            t -= 2;
            return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
        }
    }

    /// <summary>
    /// A spring: a swing that grows into the start or dies out after the end.
    /// </summary>
    public static class Elastic
    {
        public static float EaseIn(float t, float b, float c, float d)
        {
            // The start is returned exactly, because the formula's 2^(10(t-1)) factor never
            // reaches 0 and would leave a small swing there.
            if (t == 0)
                return b;
            t /= d;
            if (t == 1)
                return b + c;
            // p is the swing's period, 0.3 of the duration, and s is a quarter of it. The shift
            // makes the sine -1 at t = d, so the result there is b + c.
            float p = d * 0.3f;
            float s = p / 4;
            t -= 1;
            return -(c * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
        }

        public static float EaseOut(float t, float b, float c, float d)
        {
            if (t == 0)
                return b;
            t /= d;
            if (t == 1)
                return b + c;
            float p = d * 0.3f;
            float s = p / 4;
            // The 2^(-10t) factor shrinks the swing from c at the start to c/1024 at the end, so
            // the value settles on b + c.
            return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
        }

        public static float EaseInOut(float t, float b, float c, float d)
        {
            if (t == 0)
                return b;
            // t is in half durations, 0..2, and t -= 1 below turns it into -1..1. The period is
            // 0.45 of the duration, and each half carries half the change.
            t /= d / 2;
            if (t == 2)
                return b + c;
            float p = d * (0.3f * 1.5f);
            float s = p / 4;
            t -= 1;
            if (t < 0)
                return -0.5f * (c * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
            return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) * 0.5f + c + b;
        }
    }
}
