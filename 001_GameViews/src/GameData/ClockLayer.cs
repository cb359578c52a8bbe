namespace GameData
{
    /// <summary>
    /// Layers of clock commands. The clock follows the active layer declared first, so pauses come
    /// before the layers that pass time.
    /// </summary>
    public enum ClockLayer
    {
        ApplicationFocusPause,
        ExternalPause,
        FullScreenQuestionPause,
        DebugPause,
        PlayerPause,
        ClockTapSkip,
        Default
    }
}
