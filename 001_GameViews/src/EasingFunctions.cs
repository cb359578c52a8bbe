public class EasingFunctions
{
    /// <summary>
    /// Easing equation function for a quadratic (t^2) easing in: accelerating from zero velocity.
    /// </summary>
    /// <param name="t">Current time in seconds.</param>
    /// <param name="b">Starting value.</param>
    /// <param name="c">Change needed in value.</param>
    /// <param name="d">Expected easing duration in seconds.</param>
    /// <returns>The correct value.</returns>
    public static float EaseInQuad(float t, float b, float c, float d)
    {
        // Normalises time to a fraction of the duration. For example, t=1, d=2, b=0, c=10 gives
        // 2.5. A d of zero yields infinity or NaN.
        t /= d; 
        return c*t*t + b;
    }   
}
