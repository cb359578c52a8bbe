namespace GameData
{
    /// <summary>
    /// Commands to the game clock: each layer holds one command, which replaces the last on that
    /// layer, and ends when cancelled or when its target time is reached.
    /// </summary>
    public interface IMutableClock : IClock
    {
        void PauseTime(ClockLayer layer);
        void PassTimeAtSpeed(float realSecondsPerHour, ClockLayer layer);
        void PassTimeUntilTimeOfDay(Utils.Time targetTimeOfDay, float realSecondsPerHour, ClockLayer layer);
        void PassTimeUntilGameTime(Utils.Time targetTime, float realSecondsPerHour, ClockLayer layer);
        void PassTimeForPeriod(Utils.Time period, float realSecondsPerHour, ClockLayer layer);
        /// <summary>
        /// False when the layer had no command.
        /// </summary>
        bool CancelTimeCommandForLayer(ClockLayer layer);
    }
}
