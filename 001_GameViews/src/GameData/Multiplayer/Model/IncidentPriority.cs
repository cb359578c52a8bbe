namespace GameData.Multiplayer.Model
{
	/// <summary>
	/// How strongly an incident asks to be shown.
	/// </summary>
	public enum IncidentPriority { High, Low }
}
