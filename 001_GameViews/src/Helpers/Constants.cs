/// <summary>
/// Global constants. Not to be confused with the per-namespace Constants classes (GameData.Constants, ...).
/// </summary>
public static partial class Constants
{
    /// <summary>
    /// Unit conversions used by Utils.Time, which stores a duration as a count of nanoseconds.
    /// </summary>
    public static class Time
    {
        public const long hoursPerDay = 24;
        public const long minutesPerHour = 60;
        public const long secondsPerMinute = 60;
        public const long millisecondsPerSecond = 1000;
        public const long microsecondsPerMillisecond = 1000;
        public const long nanosecondsPerMicrosecond = 1000;

        public const long secondsPerHour = secondsPerMinute * minutesPerHour;
        public const long secondsPerDay = secondsPerHour * hoursPerDay;

        public const long nanosecondsPerMillisecond = nanosecondsPerMicrosecond * microsecondsPerMillisecond;
        public const long nanosecondsPerSecond = nanosecondsPerMillisecond * millisecondsPerSecond;
        public const long nanosecondsPerMinute = nanosecondsPerSecond * secondsPerMinute;
        public const long nanosecondsPerHour = nanosecondsPerMinute * minutesPerHour;
        public const long nanosecondsPerDay = nanosecondsPerHour * hoursPerDay;

        public const long maxInt64 = long.MaxValue;
        public const long minInt64 = long.MinValue;
    }
}
