using UnityEngine;

/// <summary>
/// Extension methods on Vector3.
/// </summary>
public static class VectorX
{
    public static Vector3 WithY(this Vector3 vector, float y)
    {
        vector.y = y;
        return vector;
    }

    /// <summary>The mean of the components.</summary>
    public static float Average(this Vector3 vector)
    {
        return (vector.x + vector.y + vector.z) / 3.0f;
    }

    /// <summary>As a point (w = 1), which translations move.</summary>
    public static Vector4 ToPoint4(this Vector3 vector)
    {
        return new Vector4(vector.x, vector.y, vector.z, 1.0f);
    }

    /// <summary>As a direction (w = 0), which translations leave alone.</summary>
    public static Vector4 ToVector4(this Vector3 vector)
    {
        return new Vector4(vector.x, vector.y, vector.z, 0.0f);
    }
}
