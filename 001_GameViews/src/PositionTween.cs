using UnityEngine;

public class PositionTween : MonoBehaviour
{
	public RectTransform content;
	public Vector2Tween tween;

	void Start()
	{
		// Replaces whatever tween was set in the Inspector with a fresh default one.
		tween = new Vector2Tween ();	
	}

	void Update()
	{
		if(tween != null)
		{
			tween.Loop();
			// Moves by the change since last frame rather than setting a position, so other
			// movement of the content is kept.
			content.localPosition += (Vector3)tween.deltaValue;
		}
	}
}
