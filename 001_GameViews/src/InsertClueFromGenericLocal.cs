/*
 * Story custom content that produces a piece of text to insert into a story: either a generated
 * newspaper headline or a clue about a city, built for an optional speaker. It is built from an
 * authoring dictionary or restored from a JToken, and tokenOfData saves the clue and text and
 * loads them back. generatedText returns the stored text first, then the clue's in-game statement,
 * and otherwise a random line from a fixed list. Game state is read through GameData.Static, so
 * the generating constructor needs a current game.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Newtonsoft.Json.Linq;
using GameData.Clues;
using GameData.ClueGeneration;
using UnityEngine;

public class InsertClueFromGenericLocal : Teltedor.IStoryCustomContent {
	public InsertClueFromGenericLocal (Dictionary<string, object> userDictionary) {
		bool isNewspaper = false;
		
		object isNewspaperValue = false;
		// If "isNewspaper" is present it must hold a boxed bool, or the cast throws.
		if (userDictionary.TryGetValue ("isNewspaper", out isNewspaperValue)) {
			isNewspaper = (bool)isNewspaperValue;
		}

		if (isNewspaper) {
			_generatedText = GenerateNewsStory ();
		} else {	
			object speakerName;
			// When there is no "speakerName", null is passed on as the speaker.
			if (userDictionary.TryGetValue ("speakerName", out speakerName)) {
				_generatedClue = GenerateClueWithSpeaker ((string)speakerName);
			} else {
				_generatedClue = GenerateClueWithSpeaker (null);
			}
		}
	}
	
	public InsertClueFromGenericLocal (JToken data) {
		// The restore path builds nothing new and only loads the saved clue and text.
		this.tokenOfData = data;
	}
	
	private GameData.Clues.Clue _generatedClue;
	public GameData.Clues.Clue generatedClue {
		get {
			return _generatedClue;
		}
	}

	private string _generatedText;
	
	public string generatedText {
		get {
			if (_generatedText != null) {
				return _generatedText;
			}

			if (_generatedClue != null) {
				return _generatedClue.StatementInContext (GameData.Clues.Clue.ClueContextType.InGame);
			}

			// The fallback is not stored, so each read can return a different line.
			string[] fallback = new string[] {
				"travel can be bad for the soul.",
				"some people find conversations quite tiring.",
				"not everything you hear is always true.",
				"the weather in London had been poor.",
				"the World's Fair in Paris had been a roaring success!",
				"while we had been travelling, a bomb had gone off in Belgrade.",
				"I was quite behind on London fashions!",
				"some people can be most rude.",
				"not all jokes translate well..."
			};

			var rando = Utils.Random.RandomInt(0, fallback.Length);
			// The leading space is part of the returned text.
			return " " + fallback [rando];
		}
	}
	
	public JToken tokenOfData {
		get {
			JObject token = new JObject ();
			// Keys are written only for values that are not null, and the setter reads a missing
			// key back as null.
			if (_generatedClue != null) {
				token ["_generatedClue"] = _generatedClue.tokenOfData;
			}
			if (_generatedText != null) {
				token ["generatedText"] = _generatedText;
			}
			return token;
		}
		set {
			_generatedClue = value ["_generatedClue"] != null ? new Clue (value ["_generatedClue"]) : null;
			_generatedText = value.ChildAsObject<string> ("generatedText");
		}
	}
	
	private string GenerateNewsStory () {
		var player = GameData.Static.game.player;
		GameResources.MapData.ICityInfo originCity = player.nextScheduledCity;
		
		string[] verbs = new string[] {
			"in row over",
			"beleagured by",
			"tackling",
			"free from",
			"'importing'",
			"threatened by"
		};
		
		string[] nouns = new string[] {
			"refugees",
			"telegraph lines",
			"copper shortage",
			"cattle influenza",
			"piracy increase",
			"gold prices"
		};
		
		// The verb and the noun are picked independently, and the city's display name comes first;
		// the whole headline is upper-cased.
		string headline = string.Format("{0} {1} {2}", originCity.displayName, verbs.GetRandomItem (), nouns.GetRandomItem ());
		return headline.ToUpper();
	}
	
	private GameData.Clues.Clue GenerateClueWithSpeaker (string speakerName) {
		var gameData = GameData.Static.gameData;
		var player = GameData.Static.game.player;

		// The candidates are the visible cities, ordered by MapUtils relative to the player's next
		// scheduled city.
		var cities = GameResources.MapData.MapUtils.OrderedCitiesFromListEastOfStartCity (gameData.cities.visibleCities, player.nextScheduledCity);

		// The callback rejects a city by returning null when it yields no clue or only a CityFact
		// clue.
		var clue = gameData.random.PickViableElementFromArray (cities, (city) => {
			var newClue = gameData.clueGeneration.ClueAboutCity (
				city, 
				player.CluesForCity (city),
				speakerName
				);

			if (newClue != null && newClue.clueType != GameData.Clues.Clue.ClueType.CityFact) {
				return newClue;
			}

			return null;
		},
		2.5f
		);

		// A null clue is logged and still returned, so generatedText then falls back to a random
		// line.
		if (clue == null) {
			Debug.Log ("No proper clue found by generic clue system!");
		}
		
		return clue;
	}
}
