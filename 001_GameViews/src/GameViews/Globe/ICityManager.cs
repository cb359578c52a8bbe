using System.Collections.Generic;
using GameResources.MapData;
using UnityEngine;

namespace GameViews.Globe
{
	/// <summary>
	/// The cities on the globe (as CityManager has them).
	/// </summary>
	public interface ICityManager
	{
		IMutableCity GetCity(ICityInfo cityInfo);
		IMutableCity GetCityWithName(string name);
		IMutableCity FindCityAtLocation(Vector2 location);
		bool showCities { get; set; }
		IDictionary<string, ICity> cities { get; }
		IDictionary<string, IMutableCity> mutableCities { get; }
	}
}
