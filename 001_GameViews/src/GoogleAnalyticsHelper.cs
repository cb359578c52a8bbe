/*
 * Copies the version string into the sibling analytics component on Awake, reports a startup
 * screen on Start, and exposes the user's opt-out preference as an enabled flag.
 */
using UnityEngine;

[RequireComponent (typeof(GoogleAnalytics))]
public class GoogleAnalyticsHelper : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
    {
		_analytics = this.GetComponent<Analytics>();
        if (versionNumber != null) {
            // Set in Awake so the version is in place before Start reports the first screen.
            _analytics.appVersion = versionNumber.version;
        } else {
            _analytics.appVersion = "Unknown";
        }
	}

    void Start() {
        if (Analytics.Instance != null) {  // will be null if Analytics
            // components are disabled.
            Analytics.changeScreen("Game Startup");
        }
    }

	public static bool analyticsEnabled
	{
		get
		{
			// Inverted, because the stored preference records opting out.
			return ! Analytics.getPlayerPref_disableAnalyticsByUserOptOut();
		}
		
		set
		{
            Analytics.setPlayerPref_disableAnalyticsByUserOptOut(! value);
		}
	}

    public VersionNumber versionNumber;

    public const string kEnableGoogleAnalyticsPlayerPrefName = "Google Analytics Enabled";
    Analytics _analytics;

}
