using System;

public static partial class Utils
{
    /// <summary>
    /// Comparisons that allow for float rounding. Without a tolerance, values are equal when they
    /// differ by no more than a small fraction of their size (or of 1, for small values).
    /// </summary>
    public static class Approx
    {
        const float kRelativeTolerance = 1e-5f;

        public static bool Equals(float a, float b)
        {
            float scale = Math.Max(1.0f, Math.Max(Math.Abs(a), Math.Abs(b)));
            return Equals(a, b, kRelativeTolerance * scale);
        }

        public static bool Equals(float a, float b, float tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }

        public static bool Equals(UnityEngine.Vector2 a, UnityEngine.Vector2 b)
        {
            return Equals(a.x, b.x) && Equals(a.y, b.y);
        }

        public static bool Equals(UnityEngine.Vector3 a, UnityEngine.Vector3 b)
        {
            return Equals(a.x, b.x) && Equals(a.y, b.y) && Equals(a.z, b.z);
        }

        public static bool Equals(UnityEngine.Quaternion a, UnityEngine.Quaternion b)
        {
            return Equals(a.x, b.x) && Equals(a.y, b.y) && Equals(a.z, b.z) && Equals(a.w, b.w);
        }

        public static bool Equals(UnityEngine.Matrix4x4 a, UnityEngine.Matrix4x4 b)
        {
            for (int i = 0; i < 16; ++i)
            {
                if (!Equals(a[i], b[i]))
                    return false;
            }
            return true;
        }

        public static bool Equals(Transform3 a, Transform3 b)
        {
            return Equals(a.translation, b.translation) && Equals(a.rotation, b.rotation) && Equals(a.scale, b.scale);
        }
    }
}
