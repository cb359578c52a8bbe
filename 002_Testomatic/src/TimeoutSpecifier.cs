namespace Testomatic
{

[System.Serializable]
public class TimeoutSpecifier
{
	public bool enabled = false;
	public string displayName;
	public float timeoutInSeconds = 60.0f;

	/// <summary>
	/// Leaves enabled false, with the 60 s default limit.
	/// </summary>
	public TimeoutSpecifier (string inDisplayName)
	{
		if (inDisplayName != null && inDisplayName != string.Empty)
		{
			displayName = inDisplayName;
		}
		else
		{
			displayName = "Timeout";
		}
	}

	/**
	 * Construct based on passed in test timeout.
	 */
	public TimeoutSpecifier(float inTimeoutInSeconds)
	{
		displayName = "Timeout";
		// A negative value disables it. A value of 0 is enabled and fires on the first check.
		enabled = inTimeoutInSeconds >= 0.0f;
		timeoutInSeconds = inTimeoutInSeconds;
	}

	/**
	 * Utility function for evauating whether a timeout has passed using the variables and a current duration.
	 */
	public bool GetHasTimedOut(float currTime)
	{
		// The check is inclusive, so a 5 s limit fires at exactly 5 s.
		return enabled && timeoutInSeconds <= currTime;
	}
}

} // namespace Testomatic
