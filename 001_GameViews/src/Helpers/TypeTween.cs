using UnityEngine;

public delegate void OnCompleteEvent();

public delegate void OnInterruptEvent();

/// <summary>
/// Moves a value from startValue to targetValue over a length of time, advanced by Loop() each
/// frame; the progress goes through easingCurve (linear unless one is given). Subclasses blend
/// their type (Lerp), report the change since the last value (deltaValue, zero while idle), and
/// raise their own OnComplete/OnInterrupt events from TweenComplete/Interrupt.
/// </summary>
public abstract class TypeTween<T>
{
    public T startValue;
    public T targetValue;
    public T currentValue;
    public T deltaValue;
    public float length;
    public AnimationCurve easingCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    float _elapsed;
    bool _tweening;

    public TypeTween()
    {
    }

    public TypeTween(T startValue)
    {
        this.startValue = targetValue = currentValue = startValue;
    }

    public TypeTween(T startValue, T targetValue, float length)
    {
        Tween(startValue, targetValue, length);
    }

    public TypeTween(T startValue, T targetValue, float length, AnimationCurve easingCurve)
    {
        Tween(startValue, targetValue, length, easingCurve);
    }

    public bool tweening
    {
        get { return _tweening; }
    }

    protected abstract T Lerp(T startValue, T targetValue, float progress);

    protected abstract void SetDeltaValue(T lastValue, T currentValue);

    /// <summary>From the current value.</summary>
    public void Tween(T targetValue, float length)
    {
        Tween(currentValue, targetValue, length);
    }

    /// <summary>Over the length of the last tween.</summary>
    public void Tween(T startValue, T targetValue)
    {
        Tween(startValue, targetValue, length);
    }

    public void Tween(T startValue, T targetValue, float length)
    {
        Tween(startValue, targetValue, length, AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
    }

    /// <summary>
    /// Starts a tween, interrupting one in progress. A length of zero or less jumps straight to
    /// the target.
    /// </summary>
    public void Tween(T startValue, T targetValue, float length, AnimationCurve easingCurve)
    {
        if (_tweening)
            Interrupt();

        this.startValue = startValue;
        this.targetValue = targetValue;
        this.length = length;
        this.easingCurve = easingCurve;
        currentValue = startValue;
        _elapsed = 0.0f;
        _tweening = true;

        if (length <= 0.0f)
            Loop(0.0f);
    }

    public T Loop()
    {
        return Loop(UnityEngine.Time.deltaTime);
    }

    public T Loop(float deltaTime)
    {
        T lastValue = currentValue;
        if (_tweening)
        {
            _elapsed += deltaTime;
            float progress = length > 0.0f ? Mathf.Clamp01(_elapsed / length) : 1.0f;
            currentValue = progress < 1.0f ? Lerp(startValue, targetValue, progress) : targetValue;
            SetDeltaValue(lastValue, currentValue);
            if (progress >= 1.0f)
                TweenComplete();
        }
        else
        {
            SetDeltaValue(currentValue, currentValue);
        }
        return currentValue;
    }

    /// <summary>Ends the tween where it is.</summary>
    public void Stop()
    {
        if (_tweening)
            Interrupt();
    }

    public virtual void TweenComplete()
    {
        _tweening = false;
    }

    public virtual void Interrupt()
    {
        _tweening = false;
    }
}
