/*
 * Parses the transportTypes and continents string lists from a JSON tags token; the properties
 * return read-only views over the stored lists, so callers cannot add or remove entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using GameData;

namespace GameResources.MapData
{
	class Tags : ITags {
		// Private member data
		List<string> _transportTypes;
		List<string> _continents;
		
		// Construction
		public Tags(JToken tags) {
			_transportTypes = tags["transportTypes"].ToObject<List<string>>();
			_continents = tags["continents"].ToObject<List<string>>();
		}
		
		public ReadOnlyCollection<string> transportTypes {
			get {
				return _transportTypes.AsReadOnly();
			}
		}
		
		public ReadOnlyCollection<string> continents {
			get {
				return _continents.AsReadOnly();
			}
		}
	}
}
