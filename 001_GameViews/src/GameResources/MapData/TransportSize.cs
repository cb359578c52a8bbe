namespace GameResources.MapData
{
    /// <summary>
    /// How large a transport is drawn.
    /// </summary>
    public enum TransportSize
    {
        Normal,
        Small,
        Huge
    }
}
