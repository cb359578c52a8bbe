namespace GameData
{
    /// <summary>
    /// The game clock, as read by views; times are game times.
    /// </summary>
    public interface IClock
    {
        Utils.Time currentTime { get; set; }
        Utils.Time currentTimeOfDay { get; }
        /// <summary>
        /// The layer whose command sets the speed now.
        /// </summary>
        ClockLayer currentDominantLayer { get; }
        /// <summary>
        /// Real seconds per game hour; 0 or less when paused.
        /// </summary>
        float realSecondsPerHour { get; }
        bool isPaused { get; }
        bool IsLayerActive(ClockLayer layer);
        float SpeedOnLayer(ClockLayer layer);
        /// <summary>
        /// Negative when the layer has no command.
        /// </summary>
        Utils.Time LayerCompletionTime(ClockLayer layer);
    }
}
