using Newtonsoft.Json;

namespace GameResources.MapData
{
    /// <summary>
    /// Names a section of the route data that a route follows.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RouteSectionData
    {
        [JsonProperty]
        private string _routeSectionName;

        public RouteSectionData(string routeSectionName)
        {
            _routeSectionName = routeSectionName;
        }

        public string routeSectionName { get { return _routeSectionName; } }
    }
}
