using System;

/// <summary>
/// A countdown driven by Loop() each frame: Set a duration (and how many times to run it), Start,
/// and OnComplete is raised when it runs out. GetNormalizedTime() is the progress through the
/// current run.
/// </summary>
public class Timer
{
    float _duration;
    int _loops = 1;
    int _loopsDone;
    float _elapsed;
    TimerState _timerState = TimerState.Stopped;

    public event Action OnComplete;

    public Timer()
    {
    }

    public Timer(float duration)
    {
        _duration = duration;
    }

    public TimerState timerState
    {
        get { return _timerState; }
    }

    /// <summary>
    /// The duration of one run, and the number of runs (0 or less: until stopped).
    /// </summary>
    public void Set(float duration, int loops = 1)
    {
        _duration = duration;
        _loops = loops;
    }

    /// <summary>
    /// Starts from the beginning, or carries on after a pause.
    /// </summary>
    public void Start()
    {
        if (_timerState == TimerState.Stopped)
        {
            _elapsed = 0.0f;
            _loopsDone = 0;
        }
        _timerState = TimerState.Playing;
    }

    public void Stop()
    {
        _timerState = TimerState.Stopped;
    }

    /// <summary>
    /// Stops and goes back to the beginning.
    /// </summary>
    public void Reset()
    {
        _timerState = TimerState.Stopped;
        _elapsed = 0.0f;
        _loopsDone = 0;
    }

    public float GetNormalizedTime()
    {
        return _duration > 0.0f ? Math.Min(_elapsed / _duration, 1.0f) : 1.0f;
    }

    public void Loop()
    {
        Loop(UnityEngine.Time.unscaledDeltaTime);
    }

    public void Loop(float deltaTime)
    {
        if (_timerState != TimerState.Playing)
            return;

        _elapsed += deltaTime;
        if (_elapsed < _duration)
            return;

        ++_loopsDone;
        if (_loops > 0 && _loopsDone >= _loops)
        {
            _elapsed = _duration;
            _timerState = TimerState.Stopped;
        }
        else
        {
            _elapsed = _duration > 0.0f ? _elapsed % _duration : 0.0f;
        }

        if (OnComplete != null)
            OnComplete();
    }
}
