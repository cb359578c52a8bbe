// Stand-in for the Google Analytics plugin's Analytics component: screen changes go to the log and nothing is sent; the user's opt-out is kept in PlayerPrefs.
using UnityEngine;

public class Analytics : MonoBehaviour
{
	const string kOptOutPlayerPrefName = "Analytics disabled by user opt-out";

	/// <summary>Whether analytics are on for a user who has not chosen.</summary>
	public static bool enabledByDefault = true;

	/// <summary>The live component, or null when there is none.</summary>
	public static Analytics Instance { get; private set; }

	public string appVersion;

	protected virtual void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>Logs the screen unless the user opted out.</summary>
	public static void changeScreen(string screenName)
	{
		if (Instance != null && !getPlayerPref_disableAnalyticsByUserOptOut())
		{
			Debug.Log("Analytics: screen \"" + screenName + "\" (app version " + Instance.appVersion + ")");
		}
	}

	public static bool getPlayerPref_disableAnalyticsByUserOptOut()
	{
		return PlayerPrefs.GetInt(kOptOutPlayerPrefName, enabledByDefault ? 0 : 1) != 0;
	}

	public static void setPlayerPref_disableAnalyticsByUserOptOut(bool disable)
	{
		PlayerPrefs.SetInt(kOptOutPlayerPrefName, disable ? 1 : 0);
		PlayerPrefs.Save();
	}
}
