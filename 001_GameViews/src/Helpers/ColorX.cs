using System.Globalization;
using UnityEngine;

/// <summary>
/// Colour helpers and extension methods on Color.
/// </summary>
public static class ColorX
{
    /// <summary>"rrggbb" or "rrggbbaa", with or without a leading '#'.</summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }

    /// <summary>"rrggbbaa", as rich text colour tags take it.</summary>
    public static string ToHexString(this Color color)
    {
        return Channel(color.r) + Channel(color.g) + Channel(color.b) + Channel(color.a);
    }

    public static Color SetAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    public static Color WithA(this Color color, float alpha)
    {
        return color.SetAlpha(alpha);
    }

    static string Channel(float value)
    {
        return ((int)Mathf.Round(Mathf.Clamp01(value) * 255.0f)).ToString("X2");
    }
}
