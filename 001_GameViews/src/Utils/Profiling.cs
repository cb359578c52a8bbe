using System.Diagnostics;

public static partial class Utils
{
    public static class Profiling
    {
        /// <summary>
        /// Measures real (wall clock) time from its creation, for logging how long work took.
        /// </summary>
        public class Timer
        {
            readonly Stopwatch _stopwatch = Stopwatch.StartNew();

            public Time runningTime
            {
                get { return Time.ForMilliseconds(_stopwatch.Elapsed.TotalMilliseconds); }
            }
        }
    }
}
