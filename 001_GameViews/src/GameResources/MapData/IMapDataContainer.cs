namespace GameResources.MapData
{
    /// <summary>
    /// Serializable holder of an IMapData reference for inspector fields.
    /// </summary>
    [System.Serializable]
    public class IMapDataContainer : IUnifiedContainer<IMapData> { }
}
