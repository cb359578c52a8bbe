public static partial class Utils
{
    /// <summary>
    /// Smooths a feed of values (e.g. per-frame input deltas) over the last n updates: values added
    /// between updates are summed, each Update takes that sum (0 if none) as one sample, and
    /// smoothedValue is the mean of the last n samples (missing ones count as 0).
    /// </summary>
    public class FloatFeedSmoother
    {
        readonly float[] _samples;
        int _nextSample;
        float _pendingSum;

        public FloatFeedSmoother(int numSamples)
        {
            _samples = new float[numSamples];
        }

        public float smoothedValue { get; private set; }

        public void AddValue(float value)
        {
            _pendingSum += value;
        }

        public void Update()
        {
            _samples[_nextSample] = _pendingSum;
            _nextSample = (_nextSample + 1) % _samples.Length;
            _pendingSum = 0.0f;

            float sum = 0.0f;
            foreach (float sample in _samples)
                sum += sample;
            smoothedValue = sum / _samples.Length;
        }
    }
}
