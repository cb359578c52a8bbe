using UnityEngine;

namespace GameData.Multiplayer
{
	/// <summary>
	/// Something that happened to a player on their trip, shown as a note on the globe.
	/// </summary>
	public interface IIncident
	{
		string text { get; }
		Vector2 coordinates { get; }
		Utils.Time clockTime { get; }
		string transportType { get; }
		MoneyValue money { get; }
		int health { get; }
		int dayAdjustedForDateLine { get; }
		global::Parse.ParseObject parseObject { get; }
	}
}
