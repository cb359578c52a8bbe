/*
 * Keeps a child Toggle and the analytics-enabled flag in the helper in step: a click writes the
 * toggle's state into the helper, and Awake and Update copy the helper's value back onto the
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData;

public class GoogleAnalyticsToggle : MonoBehaviour
{
	private Toggle _toggle;

	public void OnToggleClicked ()
	{
		if (GameData.Static.game != null && GameData.Static.game.gameAudio != null && GameData.Static.game.gameAudio.sfxController != null)
		{
			GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
		}
		
		analyticsEnabledValue = toggle.isOn;
	}
	
	bool analyticsEnabledValue {
		get	{
			return GoogleAnalyticsHelper.analyticsEnabled;
		}
		set {
			GoogleAnalyticsHelper.analyticsEnabled = value;
		}
	}
	
	void Awake ()
	{
		toggle.isOn = analyticsEnabledValue;
	}
	
	/// <summary>
	/// Copying the value every frame makes changes to the flag made elsewhere appear on the toggle.
	/// </summary>
	void Update ()
	{
		if (toggle.isOn != analyticsEnabledValue) {
			toggle.isOn = analyticsEnabledValue;
		}
	}
	
	/// <summary>
	/// The toggle is found on first use by a child named "Toggle" and cached.
	/// </summary>
	Toggle toggle {
		get	{
			if (_toggle == null) {
				_toggle = FindToggle ();
			}
			return _toggle;
		}
	}
	
	private Toggle FindToggle()
	{
		var toggle = gameObject.FindChildWithName ("Toggle").GetComponent<Toggle>();
		return toggle;
	}
	
}
