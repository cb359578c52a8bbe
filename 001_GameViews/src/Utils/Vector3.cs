using System;

public static partial class Utils
{
    public static class Vector3
    {
        /// <summary>
        /// Turns from one direction towards another through the angle between them (t from 0 to 1),
        /// the length going linearly from one's to the other's.
        /// </summary>
        public static UnityEngine.Vector3 SphericalLerp(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float t)
        {
            UnityEngine.Vector3 fromDirection = from.normalized;
            UnityEngine.Vector3 toDirection = to.normalized;
            float cosAngle = Math.Clamp(UnityEngine.Vector3.Dot(fromDirection, toDirection), -1.0f, 1.0f);
            float angle = (float)Math.Acos(cosAngle) * t;

            // The part of toDirection at right angles to fromDirection gives the plane to turn in.
            UnityEngine.Vector3 across = (toDirection - fromDirection * cosAngle).normalized;
            UnityEngine.Vector3 direction = fromDirection * (float)Math.Cos(angle) + across * (float)Math.Sin(angle);
            return direction * (from.magnitude + (to.magnitude - from.magnitude) * t);
        }
    }
}
