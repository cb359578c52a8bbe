/*
 * Flashes a white overlay and plays a camera sound when a screenshot is taken, driving the image
 * alpha from a tween every frame.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using GameData;

public class ScreenshotCameraFlash : MonoBehaviour {
	public Image image;
	public AnimationCurve flashCurve;
	private FloatTween flashTween;

	public AudioClip cameraCaptureSFX;

	private void Start()
	{
		flashTween = new FloatTween ();
	}

	[ContextMenu("Flash")]
	public void Flash ()
	{
		Static.game.gameAudio.sfxController.PlaySound (cameraCaptureSFX, false, 1);
		// The tween runs for as long as the curve's last key time and is shaped by the curve, so
		// editing the curve changes both the timing and the shape of the flash.
		flashTween.Tween (0, 1, flashCurve.keys.Last ().time, flashCurve);
	}

	private void Update () {
		// The alpha is updated every frame using unscaled time, so the flash does not depend on
		// Time.timeScale.
		image.color = Color.white.SetAlpha (flashTween.Loop (Time.unscaledDeltaTime));
	}
}
