/// <summary>
/// Tween over float. Its completion and interrupt events fire after the base class has acted.
/// </summary>
public class FloatTween : TypeTween<float>
{
    public FloatTween() { }

    public FloatTween(float startValue) : base(startValue) { }

    public event OnInterruptEvent OnInterrupt;

    public event OnCompleteEvent OnComplete;

    /// <summary>
    /// The eased progress scales the gap from start to target, e.g. start 2, target 10 and a curve
    /// value of 0.5 give 6.
    /// </summary>
    protected override float Lerp(float startValue, float targetValue, float progress)
    {
        return startValue + (targetValue - startValue) * easingCurve.Evaluate(progress);
    }

    protected override void SetDeltaValue(float lastValue, float currentValue)
    {
        // The change since the last value, negative when the tween is moving down, e.g. 6 after 8
        // gives -2.
        deltaValue = currentValue - lastValue;
    }

    public override void TweenComplete()
    {
        base.TweenComplete();
        // Left unset when no handler is attached, so it is checked before the call.
        if (OnComplete != null)
            OnComplete();
    }

    public override void Interrupt()
    {
        base.Interrupt();
        if (OnInterrupt != null)
            OnInterrupt();
    }
}
