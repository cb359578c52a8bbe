/*
 * Builds the travel hints the game shows the player and gives to characters to speak, each as a
 * Clue of one ClueType tied to a city and, depending on type, a journey, an incoming journey, an
 * item or a via city. Clues come from JSON through the constructor or from the static factories,
 * and tokenOfData writes back the same keys the constructor reads. Text is built on demand:
 * StatementInContext resets a pick counter and then hands off to one content method per type. Each
 * content method assembles phrases from word lists, and every random pick goes through the Tweaker
 * helpers, which draw on the clue's city name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Utils;
using GameResources.MapData;
using GameResources.Items;
using Newtonsoft.Json.Linq;
using GameResources;
using UnityEngine;

namespace GameData.Clues
{
	/// <summary>
	/// A single hint; it holds references to map and item records, and its wording depends on the
	/// context in which it is shown.
	/// </summary>
	public class Clue
	{
		/// <summary>
		/// The context changes the wording. UI capitalises the first letter, InGame shifts to past
		/// tense and adds a leading space, and the speech contexts wrap city names in rich-text
		/// colour tags.
		/// </summary>
		public enum ClueContextType
		{
			UI,
			SpeechAboutCity,
			SpeechAboutTransport,
			InGame,
			SpeechFromPassepartout
		}

		/// <summary>
		/// Enum values are serialized by JToken.FromObject and read back in the constructor, and
		/// (int)clueType is also spelled into every pick string. Inserting or reordering members
		/// therefore changes both saved data and the generated wording.
		/// </summary>
		public enum ClueType {
			Story = 0,						//	from NPCs
			DataCityUnavailableFeatures,	//	'There's no market/hotel/bank in *X city*'
			DataCityMarketCanSellForGoodMoney,	//	'*X city* is a good market for *Y item*'
			DataCityMarketPreciousItemAvailable,
			DataBestRouteToYIsViaX,
			CityFact,
			DataJourney,
			DataJourneyConnectsWithJourney,
			FinalClueType
		}
		
		/// <summary>
		/// Chance values given as fractions; the journey caveat roll compares against
		/// kProbabilityOfIncludingACaveat * 10 on a 0–9 scale.
		/// </summary>
		const float kProbabilityOfMoreHelpfulPreciousItemClue = 0.75f;
		const float kProbabilityOfIncludingACaveat = 0.4f;
		const float kProbabilityOfPersonalClue = 0.35f;

		/// <summary>
		/// Which of these fields are set depends on the type. City is set by every factory, journey
		/// for Story and the journey types, incomingJourney only for
		/// DataJourneyConnectsWithJourney, item for the market types, and viaCity only for
		/// DataBestRouteToYIsViaX.
		/// </summary>
		ClueType _clueType;
		string _fixedText;
		string _retelling;
		string _sourcePersonName;
		ICityInfo _city;
		IJourneyInfo _journey;
		IJourneyInfo _incomingJourney;
		IItem _item;
		ICityInfo _viaCity;

		/// <summary>
		/// Three tables keyed by the same road-type strings: transport type names per road type,
		/// extra verbs per road type, and the preposition used before a named route.
		/// </summary>
		static readonly Utils.ReadOnlyDictionary<string, ReadOnlyCollection<string>> _roadTypeForTransportTypeDictionary;
		static readonly Utils.ReadOnlyDictionary<string, ReadOnlyCollection<string>> _verbsForRoadTypeDictionary;
		static readonly Utils.ReadOnlyDictionary<string, string> _prepsForRoadTypesDictionary;

		/// <summary>
		/// Counts TweakElementFromArray calls since the last StatementInContext. The count is part
		/// of each pick string, so two picks from the same list within one statement can give
		/// different results.
		/// </summary>
		private int _generateCount;

		/// <summary>
		/// Reads the keys that tokenOfData writes. The names are resolved through the map and item
		/// dictionaries, so each named city, journey or item must already be loaded; keys that are
		/// absent leave their fields null.
		/// </summary>
		public Clue (JToken data)
		{
			_clueType = data.ChildAsObject<ClueType> ("clueType");
			_fixedText = data.ChildAsObject<string> ("fixedText");
			_retelling = data.ChildAsObject<string> ("retelling");
			_sourcePersonName = data.ChildAsObject<string> ("sourcePersonName");
			
			if (data ["cityName"] != null)
			{
				string cityName = data.ChildAsObject<string> ("cityName");
				_city = mapData.cities [cityName];
			}
			if (data ["viaCityName"] != null)
			{
				string cityName = data.ChildAsObject<string> ("viaCityName");
				_viaCity = mapData.cities [cityName];
			}
			if (data ["journeyName"] != null)
			{
				string journeyName = data.ChildAsObject<string> ("journeyName");
				_journey = mapData.journeys [journeyName];
			}
			if (data ["incomingJourneyName"] != null)
			{
				string journeyName = data.ChildAsObject<string> ("incomingJourneyName");
				_incomingJourney = mapData.journeys [journeyName];
			}
			if (data ["itemName"] != null)
			{
				string itemName = data.ChildAsObject<string> ("itemName");
				_item = itemData.items[itemName];
			}
		}

		/// <summary>
		/// Used only by the factories, which fill fields through an object initializer.
		/// </summary>
		Clue()
		{
		
		}

		/// <summary>
		/// Fills the three lookup tables once, before the type is first used. Every road type added
		/// to the first table should get entries in the other two; otherwise the verb and
		/// preposition lookups fall back to their defaults.
		/// </summary>
		static Clue()
		{
			Dictionary<string, ReadOnlyCollection<string>> dict = new Dictionary<string, ReadOnlyCollection<string>>();
			dict.Add ("rail",new List<string>{"OrientExpress",
											  "HorseTrain",
											  "TrainWithFins",
											  "EuropeanTrain",
											  "CoastalTrain",
											  "RussianFreightTrain",
											  "TransManchurian",
											  "AmericanTrain",
											  "TransSiberian"}.AsReadOnly());
			dict.Add ("track",new List<string>{"AgraCity"}.AsReadOnly());
			dict.Add ("air",new List<string>{"PirateAirship",
											 "PassengerAirship",
											 "GheyikAirship",
											 "AtmoticAirship",
											 "Shabameli",
											 "HotAirBalloon",
											 "Zannimoto",
											 "Anhinga",
											 "Gyrocopter",
											 "TorresQuevedoAirship",
											 "HoverShip"}.AsReadOnly());
			dict.Add ("boat",new List<string>{"LargeSteamer",
											  "SteamPaddleBoat",
											  "Ferry",
											  "Hydrofoil",
											  "SailBoat",
											  "SteamYacht",
											  "FishingBoat",
											  "Submersible",
											  "MotorCanoe",
											  "SteamBarge"}.AsReadOnly());
			dict.Add ("road",new List<string>{"BozekCar",
											  "TrevithickCarriage",
											  "Phaeton",
											  "ElectricCar",
											  "GardenerSerpolletCar",
											  "Caleche",
											  "Palanquin",
											  "Chinthe"}.AsReadOnly());
			dict.Add ("desert road",new List<string>{"HoverCar"}.AsReadOnly());
			dict.Add ("trail",new List<string>{"Horses",
											  "Camels",
											  "Elephant",
											  "Jaziba",
											  "Ghazal",
											  "DonkeyCart",
											  "Walker",
											  "SteamBicycle"}.AsReadOnly());
			_roadTypeForTransportTypeDictionary = dict.AsReadOnly();

			// Rail and track get an empty list, so their journeys use only the default verb
			// "travel" that VerbsForRoadType always adds.
			dict = new Dictionary<string, ReadOnlyCollection<string>>();
			dict.Add("rail", new List<string>().AsReadOnly());
			dict.Add("track", new List<string>().AsReadOnly());
			dict.Add("air", new List<string>{"fly"}.AsReadOnly());
			dict.Add("boat", new List<string>{"sail"}.AsReadOnly());
			dict.Add("road", new List<string>{"drive"}.AsReadOnly());
			dict.Add("desert road", new List<string>{"drive"}.AsReadOnly());
			dict.Add("trail", new List<string>{"ride"}.AsReadOnly());
			_verbsForRoadTypeDictionary = dict.AsReadOnly();

			// The preposition table: "aboard" for rail, track, air and boat, "in" for roads, and
			// "by" for trails.
			Dictionary<string, string> dict2 = new Dictionary<string, string>();
			dict2.Add ("rail", "aboard");
			dict2.Add ("track", "aboard");
			dict2.Add ("air", "aboard");
			dict2.Add ("boat", "aboard");
			dict2.Add ("road", "in");
			dict2.Add ("desert road", "in");
			dict2.Add ("trail", "by");
			_prepsForRoadTypesDictionary = dict2.AsReadOnly();
		}

		#region properties

		public ClueType clueType { get { return _clueType; } }
		public ICityInfo city { get { return _city; } }
		public IJourneyInfo journey { get { return _journey; } }
		
		/// <summary>
		/// Returns empty when there is no journey. It is part of the pick string, so two clues for
		/// the same city and type but on different journeys pick different wording.
		/// </summary>
		public string journeyRouteTitle {
			get { return journey == null ? string.Empty : journey.info.name; }
		}
		
		public IJourneyInfo incomingJourney { get { return _incomingJourney; } }
		public IItem item { get { return _item; } }

		public string sourcePersonName { 
			get { return _sourcePersonName; }
			set { _sourcePersonName = value; }
		}

		/// <summary>
		/// A flag that is not part of tokenOfData, so it does not survive a save and reload.
		/// </summary>
		public bool isNew { get; set; }

		/// <summary>
		/// True for every CityFact. For DataJourney it also needs a specifically named journey and
		/// a roll of 0 to 3 out of 0–9. The journey is read only after the type check, so a
		/// CityFact with no journey never touches it.
		/// </summary>
		public bool useSelfIntroingAnecdotalClue {
			get 
			{
				return (clueType == Clue.ClueType.CityFact || 
				        (clueType == Clue.ClueType.DataJourney && 
				         !journey.unspecificallyNamed && 
				         TweakIntegerBelow(10) <= 3.5f));
			}
		}

		/// <summary>
		/// Returns the two cities a clue links, starting with the clue's own city. For the
		/// precious-item type, the second city is the premium market, and the result is null when
		/// there is no item or no such market; every other type also gives null. The journey types
		/// need a journey, and the via-city type needs a via city.
		/// </summary>
		public List<ICityInfo> citiesOfClue {	
			get {
				if (clueType == Clue.ClueType.DataCityMarketPreciousItemAvailable)
				{
					if (this.item != null)
					{
						ICityInfo premierMarket = Static.markets.PremiumMarketForItemFromCity (this.item, city);
						
						if (premierMarket != null) {
							return new List<ICityInfo>() { city, premierMarket };
						}
					}
					return null;
				} 
				else if (clueType == Clue.ClueType.DataJourney || 
				         clueType == Clue.ClueType.DataJourneyConnectsWithJourney)
				{
					return new List<ICityInfo>() { city, journey.destinationCity };
				} 
				else if (clueType == Clue.ClueType.DataBestRouteToYIsViaX) 
				{
					return new List<ICityInfo>() { city, viaCity };
				}
				return null;
			} 
		}

		#endregion

		/// <summary>
		/// Base factory; every other factory calls it and then fills in the fields its type needs.
		/// </summary>
		public static Clue CreateClueWithType (ClueType clueType, ICityInfo city)
		{
			Clue clue = new Clue(){ _clueType = clueType, _city = city };
			return clue;
		}

		public static Clue CreateClueForCityReachableViaCity (ICityInfo city, 
		                                                      ICityInfo viaCity)
		{
			Clue clue = CreateClueWithType (ClueType.DataBestRouteToYIsViaX, city);
			clue._viaCity = viaCity;
			return clue;
		}
		
		/// <summary>
		/// The clue's city is taken from the journey's start city, so the "from" phrases and pick
		/// strings refer to the departure point.
		/// </summary>
		public static Clue CreateClueForJourney (IJourneyInfo journey)
		{
			Clue clue = CreateClueWithType (ClueType.DataJourney, journey.startCity);
			clue._journey = journey;
			return clue;
		}
		
		/// <summary>
		/// Builds a plain journey clue and then changes its type, so the city is still the outgoing
		/// journey's start.
		/// </summary>
		public static Clue CreateClueForJourneyConnectingWellWithPreviousJourney (IJourneyInfo journey,
		                                                                          IJourneyInfo incomingJourney)
		{
			Clue clue = CreateClueForJourney (journey);
			clue._clueType = ClueType.DataJourneyConnectsWithJourney;
			clue._incomingJourney = incomingJourney;
			return clue;
		}
		
		/// <summary>
		/// The fact text becomes _fixedText, which StatementInContext returns before any
		/// type-specific generation.
		/// </summary>
		public static Clue CreateFactClueAboutCity (ICityInfo city, string fact, string retelling)
		{
			Clue clue = CreateClueWithType (ClueType.CityFact, city);
			clue._fixedText = fact;
			clue._retelling = retelling;
			return clue;
		}
		
		/// <summary>
		/// The text, speaker and reported speech are stored as given; the text is fixed, so no
		/// wording is generated for this type.
		/// </summary>
		public static Clue CreateStoryClueWithCityName (ICityInfo city,
		                                                IJourneyInfo journey,
		                                                string text,
		                                                string speakerName,
		                                                string reportedSpeech)
		{
			Clue clue = CreateClueWithType (ClueType.Story, city);
			clue._journey = journey;
			clue._sourcePersonName = speakerName;
			clue._fixedText = text;
			clue._retelling = reportedSpeech;
			return clue;
		}

		/// <summary>
		/// The city passed in is where the item can be bought. The premium market elsewhere is
		/// looked up every time the text is built.
		/// </summary>
		public static Clue CreateClueForPreciousItemAvailableItemAtCity (IItem item, ICityInfo valuableAtCity)
		{
			Clue clue = CreateClueWithType (ClueType.DataCityMarketPreciousItemAvailable, valuableAtCity);
			clue._item = item;
			return clue;
		}

		/// <summary>
		/// Writes fixedText and sourcePersonName even when they are null, but writes retelling and
		/// the reference names only when they are set. The constructor treats a missing key as
		/// null.
		/// </summary>
		public JToken tokenOfData {
			get {
				JObject data = new JObject();
		
				data["clueType"] = JToken.FromObject(_clueType);
				data["fixedText"] = _fixedText;
				
				if (_retelling != null)
				{
					data["retelling"] = _retelling;
				}
				
				data["sourcePersonName"] = _sourcePersonName;

				if (_city != null)
				{
					data["cityName"] = _city.name;
				}
				if (_viaCity != null)
				{
					data["viaCityName"] = _viaCity.name;
				}
				if (_journey != null)
				{
					data["journeyName"] = _journey.name;
				}
				if (_incomingJourney != null)
				{
					data["incomingJourneyName"] = _incomingJourney.name;
				}
				if (_item != null)
				{
					data["itemName"] = _item.name;
				}
				
				return data;
			}
		}

		#region Various

		/// <summary>
		/// Shortcuts to the global map and item data used when resolving names in the constructor.
		/// </summary>
		static IMapData mapData { get { return GameResources.Static.mapData; } }
		static IItemData itemData { get { return GameResources.Static.itemData; } }

		/// <summary>
		/// True when this clue covers the other clue's journey,
		/// directly or through the same journey set
		/// </summary>
		/// <param name="otherClue">Other clue.</param>
		public bool AppliesToSameJourneySetAsClue (Clue otherClue)
		{
			// Returns false when the other clue has no journey, and otherwise checks that journey
			// against this clue.
			if (otherClue.journey != null)
			{
				return AppliesToJourney (otherClue.journey);
			}
			return false;
		}
		
		/// <summary>
		/// Matches on the same journey reference, or on an equal, non-empty journey set. When this
		/// clue has a set, the journey passed in must be non-null, because its info is read.
		/// </summary>
		public bool AppliesToJourney (IJourneyInfo journey)
		{
			return ((this.journey == journey) ||
			        (!journeySet.IsNullOrEmpty() &&
			         journeySet == journey.info.journeySet));
		}

		#endregion

		#region Content

		/// <summary>
		/// The wording for the UI context, with the first letter upper-cased.
		/// </summary>
		public string text {
			get {
				return StatementInContext (ClueContextType.UI);
			}
		}

		/// <summary>
		/// Resets the pick counter and then builds the wording. Fixed text takes priority over the
		/// type, and otherwise the type picks the content method. Because of the reset, calling
		/// this twice with the same context repeats the same sequence of pick strings.
		/// </summary>
		public string StatementInContext (ClueContextType context)
		{
			this._generateCount = 0;
			
			string result = null;
			
			if (!_fixedText.IsNullOrEmpty()) 
			{
				// Reported speech prefers the retelling. Without one, the fixed text is reused
				// with its first character lower-cased so it can follow an introduction.
				if (context == ClueContextType.SpeechFromPassepartout)
				{
					if (_retelling != null)
					{
						result = _retelling;
					}
					else
					{
						result = _fixedText.ToLowerFirstCharacter();
					}
				}
				else
				{
					result = _fixedText;
				}
			}
			else if (clueType == ClueType.DataCityUnavailableFeatures) 
			{
				result = ContentForCityLackingAmenityClueInContext (context);
			} 
			else if (clueType == ClueType.DataCityMarketCanSellForGoodMoney) 
			{
				result = ContentForCitySellItemForMoneyInContext (context);
			} 
			else if (clueType == ClueType.DataCityMarketPreciousItemAvailable) 
			{
				result = ContentForCitySellingPreciousItemClueInContext (context);
			}
			else if (clueType == ClueType.DataJourney) 
			{
				result = ContentForJourneyInContext (context);
			}
			else if (clueType == ClueType.DataJourneyConnectsWithJourney) 
			{
				result = ContentForJourneyConnectsWithJourneyInContext (context);
			} 
			else if (clueType == ClueType.DataBestRouteToYIsViaX) 
			{
				result = ContentForCityReachableViaCityInContext (context);
			}

			// Only UI upper-cases the first character. InGame gets a leading space because the
			// text is appended after other words.
			return context == ClueContextType.UI ? result.ToUpperFirstCharacter() :
				(context == ClueContextType.InGame ? " " + result : result);
		}

		/// <summary>
		/// A null set means either no journey or a journey without a set; AppliesToJourney treats
		/// null and empty the same.
		/// </summary>
		string journeySet { get { return journey == null ? null : journey.info.journeySet; } }
		ICityInfo viaCity { get { return _viaCity; } }

		#endregion

		#region Text Formatting

		/// <summary>
		/// Returns empty when speaking about transport, where the route is already the subject.
		/// Otherwise it joins the preposition and the route name, using "by" for unspecifically
		/// named routes.
		/// </summary>
		string TextFor_ByTheRoute(IJourneyInfo journey, 
		                          ClueContextType context)
		{
			string routeName = journey.info.routeNameForUseInClues;
			
			if (context == ClueContextType.SpeechAboutTransport)
			{
				return string.Empty;
			}
			
			return (journey.unspecificallyNamed ? "by" : "by the") + routeName;
		}
		
		/// <summary>
		/// Same empty case as above. A named route gets one of three prepositions picked through
		/// TweakElementFromArray, which also advances the pick counter.
		/// </summary>
		string TextFor_AboardTheRoute(IJourneyInfo journey,
		                              ClueContextType context)
		{
			string routeName = journey.info.routeNameForUseInClues;
			
			if (context == ClueContextType.SpeechAboutTransport)
			{
				return string.Empty;
			}
			
			string preposition = journey.unspecificallyNamed ? "by" : 
				TweakElementFromArray(new List<string>{"via the", "by the", "on the"});
			
			return " " + preposition + " " + routeName;
		}
		
		/// <summary>
		/// Wraps the name in white colour tags in the three speech contexts, but not in UI or
		/// InGame.
		/// </summary>
		string TextFor_City(ICityInfo city, ClueContextType context)
		{
			return (context == ClueContextType.SpeechAboutCity ||
			        context == ClueContextType.SpeechAboutTransport ||
			        context == ClueContextType.SpeechFromPassepartout) ?
				"<color=white>" + city.displayName + "</color>" : city.displayName;
		}
		
		/// <summary>
		/// Empty in UI, otherwise " from " followed by the city. The leading space lets callers
		/// attach it straight after a word.
		/// </summary>
		string TextFor_FromCity(ICityInfo city, ClueContextType context)
		{
			return context == ClueContextType.UI ? string.Empty :
				" from " + TextFor_City (city, context);
		}
		
		/// <summary>
		/// Same as TextFor_FromCity but with " in ". In UI the city is omitted, so the UI text
		/// reads without a location.
		/// </summary>
		string TextFor_InCity(ICityInfo city, ClueContextType context)
		{
			return context == ClueContextType.UI ? string.Empty :
				" in " + TextFor_City (city, context);
		}
		
		/// <summary>
		/// Unlike TextFor_City, this colours the name in every context except InGame, UI included.
		/// </summary>
		string TextFor_SecondCity(ICityInfo city, ClueContextType context)
		{
			return context == ClueContextType.InGame ? 
				city.displayName :
				"<color=white>" + city.displayName + "</color>";
		}

		#endregion

		/// <summary>
		/// Collects the amenities the city lacks, in the order market, bank, hotel, then chooses a
		/// sentence shape by how many are missing.
		/// </summary>
		string ContentForCityLackingAmenityClueInContext (ClueContextType context)
		{
			List<string> adjacentAmenitiesMissingFromCity = new List<string>();
			
			if (!city.hasMarket)
			{
				adjacentAmenitiesMissingFromCity.Add("market");
			}
			if (!city.hasBank)
			{
				adjacentAmenitiesMissingFromCity.Add("bank");
			}
			if (!city.hasHotel)
			{
				adjacentAmenitiesMissingFromCity.Add("hotel");
			}
			
			string clueText;
			
			// One missing amenity: a random template, with {0} the amenity and {1} the " in City"
			// suffix, for example "the last bank in Suez has closed."
			if (adjacentAmenitiesMissingFromCity.Count == 1)
			{
				var options = new List<string>() { 	"there is no {0}{1}.",
													"the last {0}{1} has closed.",
													"the only {0}{1} has gone bankrupt.",
													"there isn't a {0} to be found{1}.",
													"no {0}s exist{1}." };
				clueText = string.Format (TweakElementFromArray (options), 
				                          adjacentAmenitiesMissingFromCity [0], 
				                          TextFor_InCity (city, context));
			}
			else
			{
				// Several missing: they are joined with " nor " for the "neither" template. For
				// example, a missing market and hotel give "there is neither market nor hotel in
				// Suez."
				string allTheOtherAmenities = TextGen.Lists.ListStringsFrom(adjacentAmenitiesMissingFromCity.ToArray(), 
				                                                            "{0}", 
				                                                            " nor ",
				                                                            TextGen.Capitalise.No);

				var options = new List<string>() {
					"there is neither {0}{1}."
				};

				clueText = string.Format (TweakElementFromArray (options), 
				                          allTheOtherAmenities, 
				                          TextFor_InCity (city, context));
						
			}	
			return clueText;
		}

		#region Routes and Journeys

		/// <summary>
		/// Reverse lookup by linear scan. It returns the first road type whose list contains the
		/// transport name, or null for a name no list contains.
		/// </summary>
		string RoadTypeForTransportType(string transport)
		{
			foreach(KeyValuePair<string, ReadOnlyCollection<string>> kvp in Clue._roadTypeForTransportTypeDictionary)
			{
				string roadTypeKey = kvp.Key;
				ReadOnlyCollection<string> transportValues = kvp.Value;
				if (transportValues.Contains(transport))
				{
					return roadTypeKey;
				}
			}
			return null;
		}

		/// <summary>
		/// Always starts with "travel". An unknown or null road type, rail or track yields only
		/// that, while air yields "travel" and "fly".
		/// </summary>
		List<string> VerbsForRoadType(string roadType)
		{
			List<string> result = new List<string>() { "travel" };
			if (roadType != null)
			{
				ReadOnlyCollection<string> verbs = Clue._verbsForRoadTypeDictionary.GetOrDefault(roadType);
				if (verbs != null) {
					result.AddRange (verbs);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Falls back to "by" for a null or unlisted road type.
		/// </summary>
		string PrepositionRequiringArticleForRoadType(string roadType)
		{
			if (roadType != null)
			{
				string pre = Clue._prepsForRoadTypesDictionary.GetOrDefault(roadType);
				if (pre != null) 
				{
					return pre;
				}
			}
			return "by";
		}


		#endregion


		#region Clue Content

		/// <summary>
		/// A roll of 0 out of 0–2 gives "one can sell …"; rolls 1 and 2 give "there is …". InGame
		/// swaps in "could" and "was", as in "there was a demand for tea in Bombay."
		/// </summary>
		string ContentForCitySellItemForMoneyInContext (ClueContextType context)
		{
			string adjective = item.clueDisplayName;
			string cityReference = TextFor_InCity(city, context);
			string content;
			
			if (TweakIntegerBelow (3) == 0) 
			{
				string potential = (context == ClueContextType.InGame ? "could" : "can");
				string transaction = TweakElementFromArray(new List<string>(){ "sell", "trade" });
				string price = TweakElementFromArray(new List<string>(){ "for a decent price",
					"for a handsome sum",
					"profitably"});
				content = string.Concat ("one ", potential, " ",  transaction, " ", 
				                          adjective, " ", price, cityReference, ".");
			} 
			else
			{
				string existence = (context == ClueContextType.InGame ? "was" : "is");
				string quality = TweakElementFromArray(new List<string>(){ "a good market for",
					"a healthy market for",
					"a profitable trade in",
					"something of a shortage of",
					"a good price to be had for",
					"money to be made selling",
					"a market for",
					"a demand for" });
				content = string.Concat ("there ", existence, " ", quality, " ", adjective, cityReference, ".");
			}
			return content;
		}


		/// <summary>
		/// Compares the item's price here with its premium market. When a better market exists
		/// elsewhere, it names both cities; when there is none, or when this city is itself the
		/// best, it gives a general "buyers will pay well" line.
		/// </summary>
		string ContentForCitySellingPreciousItemClueInContext (ClueContextType context)
		{
			string potential = (context == ClueContextType.InGame ? "could" : "can");
			string content;
			
			ICityInfo bestPremiumMarket = gameData.markets.PremiumMarketForItemFromCity(item, city);

			if (bestPremiumMarket != null && bestPremiumMarket != city)
			{
				// the markets are somewhere else
				if (TweakIntegerBelow (100) < 75) 
				{
					// The premium market's sale price is cut to whole pounds and banded into a
					// phrase. For example, 120 gives "over a hundred pounds", 275 gives "over two
					// hundred and fifty pounds", and 90 gives "almost a hundred pounds".
					int price = (int)gameData.markets.SalePriceOfItemInCity(item, bestPremiumMarket).pounds;
					string alludedToPrice;
					if (price < 100) 
					{
						alludedToPrice = "almost a hundred pounds";
					} 
					else if (price == 100)
					{
						alludedToPrice = "a hundred pounds";
					} 
					else if (price < 160) 
					{
						alludedToPrice = "over a hundred pounds";
					} 
					else if (price > 400) 
					{
						alludedToPrice = "over four hundred pounds";
					} 
					else if (price > 350) 
					{
						alludedToPrice = "over three hundred and fifty pounds";
					} 
					else if (price > 300) 
					{
						alludedToPrice = "over three hundred pounds";
					} 
					else if (price > 250) 
					{
						alludedToPrice = "over two hundred and fifty pounds";
					} 
					else if (price > 200) 
					{
						alludedToPrice = "over two hundred pounds";
					} 
					else if (price > 150) 
					{
						alludedToPrice = "over a hundred and fifty pounds";
					} 
					else
				 	{
						alludedToPrice = "worth an incalculable ammount";
					}
					string[] profitNotes = { ", valuable", 
						" worth " + alludedToPrice, 
						" you can sell for profit", 
						": extremely valuable", 
						" worth a huge amount", 
						" that will sell for a fortune"};

					// Picks a profit note from the price gap between the two cities, in pence,
					// against a scale of a thousand pounds in pence. The gap depends on two market
					// price lookups.
					string extent = TextGen.Lists.PickFromList(profitNotes,
						(int)(gameData.markets.SalePriceOfItemInCity(item, bestPremiumMarket) -
						      gameData.markets.SalePriceOfItemInCity(item, city)).pence,
						1000 * MoneyValue.pencePerPound);

					List<string> verbs = new List<string>{ "buy", 
						"pick up", 
						"obtain", 
						"purchase"};
					string verb = verbs[TweakIntegerBelow(verbs.Count)];
					
					content = string.Concat ("you ", potential, " ", verb, " ", 
					                         item.clueDisplayName, TextFor_InCity(city, context),
					                         extent, " in ", TextFor_SecondCity(bestPremiumMarket, context), ".");
				} 
				else 
				{
					List<string> buyers = new List<string>{ "buyers", 
						"collectors", 
						"merchants", 
						"traders"};
					
					string buyer = TweakElementFromArray(buyers);
					
					string[] excitingTerms = { "over the odds", 
						"considerable amounts", 
						"far more than they should", 
						"very well indeed", 
						"extremely well", 
						"a huge amount", 
						"extraordinary prices", 
						"fabulous sums", 
						"a King's ransom", 
						"fantastic amounts"};
					
					// The same gap-based pick, over a list of phrases for large amounts.
					string largeAmount = TextGen.Lists.PickFromList(excitingTerms,
						(int)(gameData.markets.SalePriceOfItemInCity(item, bestPremiumMarket) 
						      -gameData.markets.SalePriceOfItemInCity(item, city)).pence,
						1000 * MoneyValue.pencePerPound);
					
					content = string.Concat (buyer, " in ", bestPremiumMarket.displayName, " will pay ", 
					                         largeAmount, " for ", 
					                         item.clueDisplayName, " from " , 
					                         TextFor_SecondCity(city, context), ".");
				}
			}
			else 
			{
				// city is the premier market
				content = "some buyers will pay well for " + item.clueDisplayName + " from " + 
					TextFor_SecondCity(city, context) + ".";
			}
			return (content);
		}


		/// <summary>
		/// Builds candidate sentences for a journey and returns one picked at random, sometimes
		/// followed by a caveat. Tense follows the context, the article and preposition depend on
		/// whether the route is named, and the verbs and road type come from the lookup tables.
		/// </summary>
		string ContentForJourneyInContext (ClueContextType context)
		{
			string existence = (context == ClueContextType.InGame ? "was" : "is");
			string potential = (context == ClueContextType.InGame ? "could" : "can");

			string routeName = journey.info.routeNameForUseInClues;
			string roadType = RoadTypeForTransportType (journey.info.transportType);

			string indefOrDefArticle = journey.unspecificallyNamed ? "a" : "the";
			string citySourceName = TextFor_City(city, context);
			string fromCity = TextFor_FromCity(city, context);
			string toCity = TextFor_SecondCity(journey.destinationCity, context);
			string routeTo_x_City = "to " + toCity;

			// Reads the first character of the route name, so that name must be non-empty.
			if (Utils.Text.CharacterIsAVowel (routeName[0]) && journey.unspecificallyNamed) {
					indefOrDefArticle = "an";
			}

			string requiredArticleAndRoute = indefOrDefArticle + " " + routeName;
			// An unspecifically named route is used without an article, as in "by steamer"; a
			// named one gets "the".
			string neededArticleAndRoute = journey.unspecificallyNamed ? routeName : requiredArticleAndRoute;

			List<string> verbList = VerbsForRoadType(roadType);

			string preposition = PrepositionRequiringArticleForRoadType(roadType);
			// Unnamed routes always take "by". Named routes take the road-type preposition, so a
			// named train reads "aboard the …".
			string usedPreposition = journey.unspecificallyNamed ? "by" : preposition;

			string neededPrepositionAndRoute = usedPreposition + " " + neededArticleAndRoute;

			List<string> clues = new List<string>();
			MoneyValue ticketCost = Static.journeyData.CostOfTicketForJourney(journey);
			// Fares above a thousand pounds force a caveat further down and get a price in words.
			bool expensiveTicketCost = ticketCost > MoneyValue.ForPounds(1000L); 
			// When talking about transport with an unnamed route, the sentences leave out the
			// route name, since the transport is already the subject.
			bool transportFocusedClue = context == ClueContextType.SpeechAboutTransport && journey.unspecificallyNamed;
			
			// The anecdote branch returns early with one of three personal sentences, and it never
			// adds a caveat. The list of people depends on the context.
			if ( useSelfIntroingAnecdotalClue ) 
			{
				string introPhrase;
				if (context == ClueContextType.SpeechFromPassepartout) {
				introPhrase = TweakElementFromArray(new List<string>() {
					"I heard of someone who",
					"I was told of someone who",
					"I've heard about someone who"
				});
				} else if (context == ClueContextType.InGame) {
					introPhrase = TweakElementFromArray(new List<string>() {
						"a brother",
						"a sister",
						"an aunt",
						"an uncle",
						"a friend",
						"an acquaintance",
						"a confidant"
					});
				} else {
					introPhrase = TweakElementFromArray (new List<string> () {
						"my brother",
						"my father",
						"my mother",
						"my aunt",
						"my uncle",
						"my childhood sweetheart",
						"my friend",
						"I had a friend who",
						"I met a man who",
						"I met a woman who",
						"I knew a man who",
						"I knew a woman who"
					});

				}
				string actionPhrase1 = TweakElementFromArray(new List<string>() {
					"helped to build",
					"designed parts for",
					"once took",
					"always wanted to take",
					"used to talk about",
					"saw the opening of" });
				// For example: "my aunt once took the Orient Express from Paris to Vienna".
				clues.Add ( string.Concat (introPhrase, " ", actionPhrase1, " ", routeName, fromCity, " ", routeTo_x_City));

				string actionPhrase2 = TweakElementFromArray(new List<string>() {
					"used to work",
					"always wanted to travel",
					"had a wonderful time",
					"had quite an adventure",
					"had a friend who worked",
					"had a friend who helped to build",
					"was in an accident"
				});
				clues.Add ( string.Concat (introPhrase, " ", actionPhrase2, " ", preposition, " ", routeName, fromCity," ", routeTo_x_City));
				
				string timeframePhrase = TweakElementFromArray(new List<string>() {
					"lived in",
					"worked in",
					"was on holiday in",
					"visited",
					"was stranded in",
					"was in",
					"stayed in"
				}); 
				string actionPhrase3 = TweakElementFromArray(new List<string>() {
					"when",
					"in the year",
					"back when",
					"on the day",
					"just before",
					"just after",
					"a year before",
					"long before",
					"after"
				});
				string incidencePhrase = TweakElementFromArray(new List<string>() {
					"opened",
					"suffered a fire",
					"doubled its fare",
					"went missing",
					"became popular",
					"was hijacked",
					"was attacked",
					"started taking passengers"
				});
				
				// Seven phrases joined by spaces, as in "my friend visited Suez when Ferry to Aden
				// opened".
				clues.Add (string.Join(" ",
				                       new string[] { introPhrase,
					timeframePhrase,
					citySourceName,
					actionPhrase3,
					routeName, 
					routeTo_x_City,
					incidencePhrase }));
			
				// Picks one of the three anecdote sentences and ends it with a full stop.
				string baseContent = TweakElementFromArray(clues);
				return string.Concat(baseContent, ".");
			}
			
			// The plain sentences accumulate here and are chosen among at the end. The road-type
			// sentences are added only when the transport type is in a table, so unknown
			// transports get fewer candidates.
			clues.Add (string.Format ("{0} {1} linked {2} {3}", citySourceName, existence, routeTo_x_City, neededPrepositionAndRoute));
			if (roadType != null) {
				clues.Add (string.Format ("{0} {1} connected {2} by {3}", citySourceName, existence, routeTo_x_City, roadType));
			}
			clues.Add (string.Format ("{0} {1} be reached{2} {3}", toCity, potential, fromCity, neededPrepositionAndRoute));
			clues.Add (string.Format ("you {0} get {1}{2}, {3}", potential, routeTo_x_City, fromCity, neededPrepositionAndRoute));
			// Two sentences per verb. A road type with more verbs adds more candidates and so
			// shifts the odds toward verb-based wording.
			foreach (string verb in verbList)
			{
				clues.Add (string.Format ("one {0} {1} {2}{3} {4}", potential, verb, neededPrepositionAndRoute, fromCity, routeTo_x_City));
				if (transportFocusedClue)
				{
					clues.Add (string.Format ("one {0} {1}{2} {3}", potential, verb, fromCity, routeTo_x_City));
				}
				else
				{
					clues.Add (string.Format ("one {0} {1} {2} {3}{4} {5}", potential, verb, preposition, routeName, fromCity, routeTo_x_City));
				}
			}
			// Frequency wording applies only to unnamed routes. For example, 7 departures give
			// "daily", 1 "weekly", 2 "twice weekly", 4–6 and above 7 "regular", and 0 or 3
			// "irregular".
			if (journey.unspecificallyNamed) {
				string frequency;
				int departures = journey.info.departuresPerWeek;
				if (departures == 7) 
				{
					frequency = "daily";
				} 
				else if (departures == 1) 
				{
					frequency = "weekly";
				} 
				else if (departures == 2) 
				{
					frequency = "twice weekly";
				} 
				else if (departures >= 4) 
				{
					frequency = "regular";
				} 
				else 
				{
					frequency = "irregular";
				}
				if (transportFocusedClue)
				{
					clues.Add (string.Format ("there {0} a {1} service{2} {3}", existence, frequency, fromCity, routeTo_x_City));
				}
				else
				{
					clues.Add (string.Format ("there {0} a {1} {2} service{3} {4}", existence, frequency, routeName, fromCity, routeTo_x_City));
				}
				if (roadType != null) {
					clues.Add (string.Format ("there {0} a {1} service by {2}{3} {4}", existence, frequency, roadType, fromCity, routeTo_x_City));
				}
			}
			// A caveat is added on a roll of 0–4 out of 0–9, or always when the fare is over a
			// thousand pounds.
			if (TweakIntegerBelow (10) <= kProbabilityOfIncludingACaveat * 10f || expensiveTicketCost) {
				// Add a caveat
				List<string> caveats = new List<string>();
				// UI and InGame join the caveat with a comma; the speech contexts start a new
				// sentence with "But" or "And".
				string but = (context == ClueContextType.UI || context == ClueContextType.InGame) ? ", but" : ". But";
				string butAnd = (context == ClueContextType.UI || context == ClueContextType.InGame) ? ", and" : ". And";
				string somethingWas = context == ClueContextType.InGame ? "that there was" : "there's";
				string itWas = context == ClueContextType.InGame ? "that it was" : "it's";
				// Only the first matching journey flag adds a caveat. When none are set the list
				// stays empty, the pick returns an empty string, and only the full stop is
				// appended.
				if (journey.isExpensive) {
					string price;
					if (expensiveTicketCost)
					{
						// Rounds to thousands in words. For example, 2,250 pounds gives "over two
						// thousand pounds", 2,800 gives "nearly three thousand pounds", and 2,500
						// gives "about two thousand five hundred pounds".
						int pounds = (int)ticketCost.pounds;
						int rounded = (pounds/(int)1e3);
						string adjective = string.Empty;
						string extra = string.Empty;
						if ((pounds % 1000) <= 300) {
							adjective = "over";
						} else if ((pounds % 1000) >= 700) {
							adjective = "nearly";
							rounded++;
						} else {
							adjective = "about";
							extra = "five hundred ";
						}
						string alsoTextual = TextGen.Numbers.WordFromValue (rounded);
						price = string.Format("{0} {1} thousand {2}pounds", adjective, alsoTextual, extra);
					}
					else
					{
						price = TweakElementFromArray(new List<string>() { 
						"expensive",
						"very high",
						"extortionate",
						"well beyond most travellers",
						"worth saving up for",
						"prohibitive"
						});
					}
					caveats.Add (string.Format ("{0} the fare {1} {2}", but, existence, price));
				} else if (journey.isRoughGoing) {
					caveats.Add (string.Format ("{0} the journey {1} a tiring one", but, existence));
				} else if (journey.hasLimitedLuggage) {
					caveats.Add (string.Format ("{0} {1} not much room for luggage", but, somethingWas));
				} else if (journey.isSlow) {
					caveats.Add (string.Format ("{0} {1} slow going", but, itWas));
				} else if (journey.isFast) {
					List<string> keyWords = new List<string>() { "fast", 
						"a rapid connection", 
						"a high-speed journey",
						"quick",
						"efficient"
					};
					caveats.Add (string.Format ("{0} {1} {2}", butAnd, itWas, TweakElementFromArray(keyWords)));
					
				}else if (journey.isCheap) {
					if (journey.info.cost == MoneyValue.zero) {
						caveats.Add (string.Format ("{0} {1} free", butAnd, itWas));
					} else {
						caveats.Add (string.Format ("{0} {1} cheap", butAnd, itWas));
					}
				}
				// The caveat follows the picked sentence with no space, because each caveat
				// already begins with a comma or full stop.
				return string.Concat(TweakElementFromArray(clues), TweakElementFromArray(caveats), ".");
			}
			
			return string.Concat(TweakElementFromArray(clues), ".");
		}


		/// <summary>
		/// Needs both journey and incomingJourney to be set. For example: "the Ferry from Aden
		/// connects in Suez with the rail route to Cairo."; the road type is left out when the
		/// transport type is unknown.
		/// </summary>
		string ContentForJourneyConnectsWithJourneyInContext (ClueContextType context)
		{
			string toCity = TextFor_SecondCity (journey.destinationCity, context);
			string otherRoute = "the " + incomingJourney.info.routeNameForUseInClues + 
				" from " + TextFor_City (incomingJourney.startCity, context);
			string citySourceName = TextFor_InCity (city, context);
			string roadType = RoadTypeForTransportType (journey.info.transportType);
			
			string noun = TweakElementFromArray(new List<string>(){ "route", "journey" });
			
			string content;
			if (roadType != null)
			{
				content = string.Format("{0} connects{1} with the {2} {3} to {4}.",  
				                  otherRoute, citySourceName,
				                   roadType, noun, toCity);
			}
			else
			{
				content = string.Format("{0} connects{1} with the {2} to {3}.",  
				                  otherRoute, citySourceName, noun, toCity);
			}
			return content;
		}


		/// <summary>
		/// For example, "the quickest way to Delhi from here is via Agra." The " from here" part
		/// appears only in the speech-about contexts.
		/// </summary>
		string ContentForCityReachableViaCityInContext (ClueContextType context)
		{
			string preClue = TweakElementFromArray(new List<string>(){"fastest", "quickest", "most efficient"});
			string toClause = TextFor_City(city, context);
			
			string fromClause = (context == ClueContextType.SpeechAboutCity ||
			                     context == ClueContextType.SpeechAboutTransport) ? 
				" from here" : string.Empty;
			
			string withClause = TweakElementFromArray(new List<string>(){"via", "through", "to go via"});
			string viaClause = TextFor_SecondCity(viaCity, context);
			
			string content = string.Format("the {0} way to {1}{2} is {3} {4}.", preClue, toClause, 
			                                 fromClause, withClause, viaClause);
			return content;
		}

		#endregion

		#region Tweaker

		/// <summary>
		/// Multiplies maxBelow by the value Static.random gives for the city name, truncates it,
		/// and caps the result at maxBelow - 1. For example, a value of 0.47 with 10 gives 4, and
		/// 1.0 gives 9. It requires city to be set.
		/// </summary>
		int TweakIntegerBelow (int maxBelow)
		{
			int result = Mathf.Min ((int)((float)maxBelow * Static.random.TweakValueForString (city.name)), maxBelow - 1);
			return result;
		}

		/// <summary>
		/// Advances the counter before checking the list, so even an empty pick shifts later
		/// strings. Moving or adding a pick call changes the wording chosen by every later pick in
		/// the same statement.
		/// </summary>
		string TweakElementFromArray (List<string> array)
		{
			_generateCount++;
			if (array == null || array.Count == 0) {
				return string.Empty;
			}
			// The pick string combines the call count in words, the city name, the journey title
			// and the clue type number in words.
			string extrasString = TextGen.Numbers.WordFromValue (_generateCount) + city.name + journeyRouteTitle + TextGen.Numbers.WordFromValue((int)clueType);
			return Static.random.TweakElementFromArrayWithSeedString(array.AsReadOnly(), extrasString);
		}

		#endregion

		/// <summary>
		/// Global game data, used here for market lookups in the precious-item text.
		/// </summary>
		IGameData gameData { get { return Static.gameData; } }
	}
}
