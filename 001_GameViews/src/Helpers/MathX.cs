/*
 * Float helpers: where a value sits within a range, rounding to significant figures or to an int,
 * and extension wrappers that forward to Utils.Maths so they can be called on a float.
 */
using System;

/// <summary>
/// Maths helpers and extension methods on float.
/// </summary>
public static class MathX
{
    /// <summary>Where value sits from min (0) to max (1); not clamped.</summary>
    public static float Normalize(float min, float max, float value)
    {
        // E.g. min 10, max 20, value 25 gives 15 / 10 = 1.5.
        return (value - min) / (max - min);
    }

    /// <summary>E.g. 3456 to 2 significant figures is 3500.</summary>
    public static float RoundToSig(float value, int significantFigures)
    {
        // Zero must return early because Log10(0) is negative infinity.
        if (value == 0.0f)
            return 0.0f;
        // Scale is a power of ten that leaves the wanted digits before the point: 3456 to 2
        // figures has floor(log10 3456) = 3, so scale = 10^(3 + 1 - 2) = 100; 34.56 rounds to 35,
        // times 100 is 3500.
        double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1 - significantFigures);
        return (float)(Math.Round(value / scale) * scale);
    }

    public static int RoundToInt(this float value)
    {
        // Math.Round rounds halves to the even neighbour, so 2.5 gives 2 and 3.5 gives 4.
        return (int)Math.Round(value);
    }

    public static float MoveTowards(this float current, float target, float maxDelta)
    {
        return Utils.Maths.MoveTowards(current, target, maxDelta);
    }

    public static float Wrap(this float value, float min, float max)
    {
        return Utils.Maths.Wrap(value, min, max);
    }

    public static float NormClamp(this float value, float min, float max)
    {
        return Utils.Maths.NormClamp(value, min, max);
    }

    public static float ConvertBetweenRanges(this float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return Utils.Maths.ConvertBetweenRanges(value, fromMin, fromMax, toMin, toMax);
    }

    public static float Square(this float value)
    {
        return value * value;
    }
}
