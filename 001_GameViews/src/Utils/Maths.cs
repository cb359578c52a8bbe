using System;
using System.Globalization;

public static partial class Utils
{
    public static class Maths
    {
        /// <summary>Wraps value into [min, max).</summary>
        public static int Wrap(int value, int min, int max)
        {
            int range = max - min;
            int offset = (value - min) % range;
            return (offset < 0 ? offset + range : offset) + min;
        }

        /// <summary>Wraps value into [min, max).</summary>
        public static float Wrap(float value, float min, float max)
        {
            float range = max - min;
            float offset = (value - min) % range;
            if (offset < 0)
                offset += range;
            // A tiny negative offset can round up to the full range.
            return offset < range ? offset + min : min;
        }

        public static float Square(float value)
        {
            return value * value;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>Moves current towards target by at most maxDelta, without passing it.</summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
                return target;
            return current + Math.Sign(target - current) * maxDelta;
        }

        /// <summary>Unclamped: t outside [0, 1] extrapolates.</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        /// <summary>Where value sits between min (0) and max (1), clamped to [0, 1].</summary>
        public static float NormClamp(float value, float min, float max)
        {
            return Clamp((value - min) / (max - min), 0.0f, 1.0f);
        }

        /// <summary>Maps value linearly from [fromMin, fromMax] to [toMin, toMax], unclamped.</summary>
        public static float ConvertBetweenRanges(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
        }

        /// <summary>E.g. 12345 to 2 figures is 12000.</summary>
        public static int RoundToSignificantFigures(int value, int numSignificantFigures)
        {
            if (value == 0)
                return 0;
            int digits = (int)Math.Floor(Math.Log10(Math.Abs((double)value))) + 1;
            double scale = Math.Pow(10, digits - numSignificantFigures);
            return (int)(Math.Round(value / scale, MidpointRounding.AwayFromZero) * scale);
        }

        /// <summary>The number of ways to choose k of n things (0 when k > n).</summary>
        public static int Combinations(int n, int k)
        {
            if (k < 0 || k > n)
                return 0;
            k = Math.Min(k, n - k);
            double result = 1;
            for (int i = 1; i <= k; ++i)
                result = result * (n - k + i) / i;
            return (int)Math.Round(result);
        }

        /// <summary>The chance of exactly k events when lambda are expected.</summary>
        public static float PoissonProbabilityForOutcome(int k, float lambda)
        {
            double logProbability = k * Math.Log(lambda) - lambda;
            for (int i = 2; i <= k; ++i)
                logProbability -= Math.Log(i);
            return (float)Math.Exp(logProbability);
        }

        /// <summary>Smooth in and out over [0, 1].</summary>
        public static float Ease(float t)
        {
            return t * t * (3.0f - 2.0f * t);
        }

        /// <summary>Starts slow over [0, 1].</summary>
        public static float EaseIn(float t)
        {
            return t * t;
        }

        /// <summary>Ends slow over [0, 1].</summary>
        public static float EaseOut(float t)
        {
            return 1.0f - (1.0f - t) * (1.0f - t);
        }

        /// <summary>The inverse of Vector2.ToString(): "(3.0, -5.4)".</summary>
        public static UnityEngine.Vector2 Vector2FromString(string text)
        {
            return ParseVector2(text.Trim().TrimStart('(').TrimEnd(')'));
        }

        /// <summary>iOS's CGPoint text form: "{3.0, -5.4}".</summary>
        public static UnityEngine.Vector2 Vector2FromiOSString(string text)
        {
            return ParseVector2(text.Trim().TrimStart('{').TrimEnd('}'));
        }

        static UnityEngine.Vector2 ParseVector2(string components)
        {
            string[] parts = components.Split(',');
            return new UnityEngine.Vector2(float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                                           float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture));
        }
    }
}
