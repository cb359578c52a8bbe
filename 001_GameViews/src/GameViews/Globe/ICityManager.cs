using System.Collections.Generic;
using GameResources.MapData;

namespace GameViews.Globe
{
	/// <summary>
	/// The cities on the globe (as CityManager has them).
	/// </summary>
	public interface ICityManager
	{
		IMutableCity GetCity(ICityInfo cityInfo);
		IMutableCity GetCityWithName(string name);
		IDictionary<string, ICity> cities { get; }
		IDictionary<string, IMutableCity> mutableCities { get; }
	}
}
