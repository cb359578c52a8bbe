using System.Collections.Generic;
using GameResources.MapData;
using Newtonsoft.Json.Linq;

namespace GameResources.Conversation
{
  /// <summary>
  /// A character of the cast data: name, the journeys (by key) it travels on, and optionally
  /// lockVariable, fromDay, untilDay and departsAtCity (a city key).
  /// </summary>
  public class CastMember : ICastMember
  {
    private readonly List<string> _journeyNames;
    private readonly string _departsAtCityName;

    public CastMember( JToken data )
    {
      name = data["name"].ToObject<string>();
      _journeyNames = data["journeys"].ToObject<List<string>>();
      lockVariable = data.ChildAsObject<string>( "lockVariable" );
      fromDay = data.ChildAsObject<int>( "fromDay" );
      untilDay = data.ChildAsObject<int>( "untilDay" );
      _departsAtCityName = data.ChildAsObject<string>( "departsAtCity" );
    }

    public string name { get; private set; }
    public string lockVariable { get; private set; }
    public int untilDay { get; private set; }
    public int fromDay { get; private set; }

    public ICityInfo departsAtCity
    {
      get { return _departsAtCityName != null ? Static.mapData.cities[_departsAtCityName] : null; }
    }

    public bool IsOnJourney( IJourneyInfo journey )
    {
      return _journeyNames.Contains( journey.name );
    }
  }
}
