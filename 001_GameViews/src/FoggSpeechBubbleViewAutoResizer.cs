/*
 * Sizes a speech bubble to match the current rect width and height of the RectTransform on the
 * chosen target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FoggSpeechBubbleViewAutoResizer : ViewAutoResizerBase 
{
	public UIBehaviour target;

	#region implemented abstract members of ViewAutoResizerBase

	protected override void Awake()
	{
		base.Awake();
	}

	protected override Vector2 CalculateDesiredSize ()
	{
		// Reads the target's rect as it is now, so the result follows the target's latest layout.
		return new Vector2(target.GetComponent<RectTransform>().rect.width, target.GetComponent<RectTransform>().rect.height);
	}
	#endregion
	
}
