/*
 * Keeps position, orientation and one scale factor as separate fields, and builds a Unity
 * Matrix4x4 only when points or directions are transformed. Composition and inversion work on the
 * fields directly. Equality compares each field exactly, and the hash combines the same eight
 * floats with a multiply-by-31 mix.
 */
using UnityEngine;

/// <summary>
/// A similarity transform: uniform scale, then rotation, then translation. Products compose like
/// the matching matrices (a * b applies b first). The default value is all zeros, not the
/// identity: use Transform3.identity.
/// </summary>
public struct Transform3
{
    public Vector3 translation;
    public Quaternion rotation;
    public float scale;

    public Transform3(Vector3 translation, Quaternion rotation, float scale)
    {
        this.translation = translation;
        this.rotation = rotation;
        this.scale = scale;
    }

    public static Transform3 identity
    {
        get { return new Transform3(Vector3.zero, Quaternion.identity, 1.0f); }
    }

    public static Transform3 Translation(Vector3 translation)
    {
        return new Transform3(translation, Quaternion.identity, 1.0f);
    }

    public static Transform3 Rotation(Quaternion rotation)
    {
        return new Transform3(Vector3.zero, rotation, 1.0f);
    }

    public static Transform3 Scale(float scale)
    {
        return new Transform3(Vector3.zero, Quaternion.identity, scale);
    }

    public static Transform3 TR(Vector3 translation, Quaternion rotation)
    {
        return new Transform3(translation, rotation, 1.0f);
    }

    public static Transform3 TRS(Vector3 translation, Quaternion rotation, float scale)
    {
        return new Transform3(translation, rotation, scale);
    }

    public Vector3 forward { get { return rotation * Vector3.forward; } }
    public Vector3 up { get { return rotation * Vector3.up; } }
    public Vector3 right { get { return rotation * Vector3.right; } }

    public Matrix4x4 ToMatrix4x4()
    {
        // The single scale factor becomes the same scale on all three axes.
        return Matrix4x4.TRS(translation, rotation, scale * Vector3.one);
    }

    public Vector3 TransformPoint(Vector3 point)
    {
        // Each call builds the full matrix, so transforming many points repeats that work per
        // point.
        return ToMatrix4x4() * point.ToPoint4();
    }

    public Vector3 TransformDirection(Vector3 direction)
    {
        return ToMatrix4x4() * direction.ToVector4();
    }

    public Transform3 WithoutTranslation()
    {
        return new Transform3(Vector3.zero, rotation, scale);
    }

    public Transform3 Inverse()
    {
        // The struct is copied, so Inverse leaves this value unchanged while Invert changes it in
        // place.
        Transform3 inverse = this;
        inverse.Invert();
        return inverse;
    }

    /// <summary>
    /// Inverts in place: p = s R q + t gives q = (1/s) R⁻¹ p - (1/s) R⁻¹ t.
    /// </summary>
    public void Invert()
    {
        rotation = Quaternion.Inverse(rotation);
        scale = 1.0f / scale;
        // Runs after rotation and scale are already inverted, giving R⁻¹(-t)/s. E.g. scale 2, no
        // rotation, translation (4,0,0): p = 2q + 4 inverts to scale 0.5 and translation (-2,0,0).
        translation = rotation * (-translation) * scale;
    }

    public static Transform3 operator *(Transform3 a, Transform3 b)
    {
        // b's translation is scaled and rotated by a before a's translation is added. E.g.
        // Scale(2) * Translation((1,0,0)) gives translation (2,0,0) with scale 2.
        return new Transform3(a.translation + a.rotation * (a.scale * b.translation), a.rotation * b.rotation, a.scale * b.scale);
    }

    public static Vector3 operator *(Transform3 t, Vector3 point)
    {
        return t.TransformPoint(point);
    }

    public static bool operator ==(Transform3 a, Transform3 b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(Transform3 a, Transform3 b)
    {
        return !a.Equals(b);
    }

    public override bool Equals(object obj)
    {
        // Null or any other type is not equal.
        if (!(obj is Transform3))
            return false;
        var other = (Transform3)obj;
        return translation.Equals(other.translation) && rotation.Equals(other.rotation) && scale.Equals(other.scale);
    }

    public override int GetHashCode()
    {
        float[] values = { translation.x, translation.y, translation.z, rotation.x, rotation.y, rotation.z, rotation.w, scale };
        int hash = 17;
        // Unchecked, so the hash wraps around on overflow instead of throwing.
        unchecked
        {
            foreach (float value in values)
                hash = hash * 31 + value.GetHashCode();
        }
        return hash;
    }
}
