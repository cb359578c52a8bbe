namespace GameViews.Settings.Impl
{
    /// <summary>
    /// A row of the graphics settings that holds a pending choice until it is applied or discarded.
    /// </summary>
    public interface IApplyableGraphicsSettings
    {
        bool hasChanges { get; }
        void ApplyChangesTo(ref GraphicsSettingsData settings);
        void DiscardPendingChanges();
    }
}
