/*
 * Fades the child sprite's colour between normalColor and hoveredColor as the assigned city's
 * hover state changes. SetCity must be called before the first Update, because Update reads the
 * city every frame.
 */
using UnityEngine;
using GameResources;
using GameViews.Globe;

public class CursorRing : MonoBehaviour {
	public float tweenTime = 0.1f;
	public Color normalColor;
	public Color hoveredColor;
	
	ColorTween colorTween;
	IMutableCity city;
	SpriteRenderer spriteRenderer;
	
	public void SetCity(IMutableCity city){
		this.city = city;
	}
	
	void Awake(){
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		colorTween = new ColorTween(normalColor);
	}
	
	void Update(){
		
		spriteRenderer.color = colorTween.Loop();

		// A new tween starts only when the wanted colour differs from the current target, so a
		// fade already in progress is not restarted each frame.
		if (city.isHovered && colorTween.targetValue != hoveredColor){
			colorTween.Tween(hoveredColor, tweenTime);
		} else if (!city.isHovered && colorTween.targetValue != normalColor) {
			colorTween.Tween(normalColor, tweenTime);
		}
	}
}
