using UnityEngine;

/// <summary>
/// Ready-made curves over [0, 1].
/// </summary>
public static class AnimationCurveX
{
    /// <summary>0 at both ends, 1 in the middle.</summary>
    public static AnimationCurve bellCurve
    {
        get { return new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 1.0f), new Keyframe(1.0f, 0.0f)); }
    }

    /// <summary>From 0 to 1, fast at first and slowing to a stop.</summary>
    public static AnimationCurve easeOut
    {
        get { return new AnimationCurve(new Keyframe(0.0f, 0.0f, 2.0f, 2.0f), new Keyframe(1.0f, 1.0f, 0.0f, 0.0f)); }
    }
}
