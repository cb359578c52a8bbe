using UnityEngine;

/// <summary>
/// Extension methods on Rect.
/// </summary>
public static class RectX
{
    /// <summary>A point in the rect's space as a proportion of its size (the corners are 0 and 1).</summary>
    public static Vector2 PointToNormalized(this Rect rect, Vector2 point)
    {
        return new Vector2((point.x - rect.x) / rect.width, (point.y - rect.y) / rect.height);
    }
}
