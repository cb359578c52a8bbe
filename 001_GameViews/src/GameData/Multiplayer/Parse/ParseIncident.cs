using UnityEngine;
using GameData.Multiplayer.Parse;
using GameData.Multiplayer.Model;
using Parse;
using Newtonsoft.Json;


namespace GameData.Multiplayer.Parse
{
	// This should be used only as a data structure for the parse class
	public class ParseIncident : IncidentBase
	{
		string _text;
		Vector2 _coordinates;
		Utils.Time _clockTime;
		string _transportType;
		string _gameEvent;
		MoneyValue _money;
		int _health;
		int _dayAdjustedForDateLine;
		IncidentPriority _incidentPriority;
		ParseObject _parseObject;

		/// <summary>
		/// The text, coordinates and clockTime fields are required and Get throws if one is
		/// missing. The remaining fields are optional.
		/// </summary>
		ParseIncident( ParseObject parseObject )
		{
			_text = parseObject.Get<string>( "text" );
			_coordinates = Utils.Maths.Vector2FromiOSString( parseObject.Get<string>( "coordinates" ) );
			// clockTime is stored on the server as whole minutes.
			_clockTime = Utils.Time.ForMinutes( (long)parseObject.Get<int>( "clockTime" ) ); 
			
			// Optional fields
			parseObject.TryGetValue<string>("transportType", out _transportType);
			parseObject.TryGetValue<string>("gameEvent", out _gameEvent);
			
			int moneyInPence;
			// When the moneyInPence field is absent, _money keeps its default value.
			if (parseObject.TryGetValue<int>("moneyInPence", out moneyInPence))
			{
				_money = MoneyValue.ForPence( moneyInPence );
			}
			// When a field is absent, TryGetValue sets the out field to 0.
			parseObject.TryGetValue<int>("health", out _health);
			parseObject.TryGetValue<int>("dayAdjustedForDateLine", out _dayAdjustedForDateLine);
			// Keeps the source object so this incident can be linked back to its server record.
			_parseObject = parseObject;
		}

		/// <summary>
		/// For a saved ghost's incidents, read back through their properties without their server
		/// object.
		/// </summary>
		[JsonConstructor]
		ParseIncident()
		{
		}

		/// <summary>
		/// Factory method; the constructors stay private so incidents are only built from server
		/// objects, or read back from a save.
		/// </summary>
		public static IIncident IncidentWithParseObject( ParseObject parseObject )
		{
			return new ParseIncident( parseObject );
		}
		
		public override string text {
			get {
				return _text;
			}
			set {
				_text = value;
			}
		}
		public override Vector2 coordinates {
			get {
				return _coordinates;
			}
			set {
				_coordinates = value;
			}
		}
		public override Utils.Time clockTime {
			get {
				return _clockTime;
			}
			set {
				_clockTime = value;
			}
		}
		public override string transportType {
			get {
				return _transportType;
			}
			set {
				_transportType = value;
			}
		}
		public override string gameEvent {
			get {
				return _gameEvent;
			}
			set {
				_gameEvent = value;
			}
		}
		public override MoneyValue money {
			get {
				return _money;
			}
			set {
				_money = value;
			}
		}
		public override int health {
			get {
				return _health;
			}
			set {
				_health = value;
			}
		}
		public override int dayAdjustedForDateLine {
			get {
				return _dayAdjustedForDateLine;
			}
			set {
				_dayAdjustedForDateLine = value;
			}
		}

		public override global::Parse.ParseObject parseObject {
			get {
				return _parseObject;
			}
		}
	}
}
