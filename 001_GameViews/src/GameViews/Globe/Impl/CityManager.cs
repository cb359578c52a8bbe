/*
 * Creates one City object per map-data city in Start, parents it under this transform and indexes
 * it by city name. Lookups by info, by name or by location all go through that dictionary. An
 * unknown name gives null, as does any lookup made before Start has run. showCities only reaches
 * cities in the game data's visible list, and only when the value changes. The cities property
 * builds a new read-only copy on every call.
 */
using GameResources.MapData;
using GameViews.Globe.Impl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;


namespace GameViews.Globe.Impl
{
/**
 * Responsible for holding on to cities and their game object representations.
 */
public class CityManager : MonoBehaviour, ICityManager
{   
    /// <summary>
    /// Resolved through the container each time it is read.
    /// </summary>
    public IMapData mapData { get { return _mapData.Result; } }

    public IMapDataContainer _mapData;

    public GradientMap gradientMap;

    /**
     * Needed for sundials clocks when cities are first loaded, they need to sample the
     * clock to get the right colour.
     **/
    public GameData.Clock gameClock;

    public Transform cityPrefab;

    public IMutableCity GetCity(ICityInfo cityInfo)
    {
        return GetCityWithName(cityInfo.name);
    }

    public IMutableCity GetCityWithName(string name)
    {
        IMutableCity city;

        // On a miss TryGetValue sets city to null, so null is returned.
        _cities.TryGetValue(name, out city);

        return city;
    }

    public IMutableCity FindCityAtLocation(Vector2 location)
    {
        // The location is resolved by the map data first, then looked up by the city's name.
        ICityInfo cityInfo = mapData.FindCityAtLocation(location);

        if (cityInfo != null)
        {
            return GetCity(cityInfo);
        }
        else
        {
            return null;
        }
    }

    private bool _showCities = true;
    
    public bool showCities
    {
        get { return _showCities; }
        set
        {
			if( value != _showCities)
			{
				// Cities not in the visible list keep their current showCity value.
				ReadOnlyCollection<ICityInfo> visibleCities = gameData.cities.visibleCities;
				
				foreach( IMutableCity city in mutableCities.Values)
				{
					// only change cities that are visible
					if( visibleCities.Contains( city.cityInfo))
					{
						city.showCity = value;
					}
				}
			}
			_showCities = value;
        }
    }

    public IDictionary<string, ICity> cities
    {
        get
        {
			// A copy is needed because the stored values are typed IMutableCity and the result is
			// typed ICity.
			Dictionary<string,ICity> result = new Dictionary<string, ICity>();

			foreach( var pair in _cities)
			{
				result.Add( pair.Key, pair.Value);
			}

			return result.AsReadOnly();
        }
    }

    public IDictionary<string, IMutableCity> mutableCities
    {
        get { return _cities.AsReadOnly(); }
    }

    private Dictionary<string, IMutableCity> _cities = new Dictionary<string, IMutableCity>();

    private static GameData.IGameData gameData { get { return GameData.Static.gameData; } }

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        foreach (var cityEntry in mapData.cities)
        {
            ICityInfo cityInfo = cityEntry.Value;
            
            // City.Start runs on a later frame, after cityInfo is assigned below, which City needs
            // for positioning.
            Transform cityTrans = Instantiate(cityPrefab);
            City city = cityTrans.GetComponent<City>();
            
            city.transform.SetParentKeepingLocalTransform( transform);
            
            city.name = cityInfo.name;
            city.owner = this;
            city.cityInfo = cityInfo;

            // The indexer overwrites, so a duplicate name keeps only the last city created.
            _cities[cityInfo.name] = city;
        }
    }
}
}
