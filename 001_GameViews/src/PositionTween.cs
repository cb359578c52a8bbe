using UnityEngine;

public class PositionTween : MonoBehaviour
{
	public RectTransform content;
	public Vector2Tween tween;

	void Start()
	{
		// Keeps the tween set in the Inspector; creates a fresh default one only if none was set.
		if (tween == null)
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
