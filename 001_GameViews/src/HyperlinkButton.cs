using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// This component opens a URL when the attached GameObject is clicked, if that GameObject has a Button component.
/// </summary>
[UnityEngine.RequireComponent(typeof(Button))]
public class HyperlinkButton : UnityEngine.MonoBehaviour
{
	[Regex(RegexHelper.CommonRegexPattern.URL, "Must be a valid URL")]
	public string link;
	
	public void OnClick()
	{
		Utils.Log("HyperlinkButton: Link button clicked: " + link);

		// check if it has a valid URL first, then open it
		if(Regex.IsMatch(link, RegexHelper.commonRegexPatterns[RegexHelper.CommonRegexPattern.URL]))
		{
			UnityEngine.Application.OpenURL(link);
		}
		else
		{
			UnityEngine.Debug.LogError("URL Regex does not match URL: '" + link + "'");
		}
	}
}
