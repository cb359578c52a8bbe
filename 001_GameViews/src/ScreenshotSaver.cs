using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Renders the given cameras into a texture of the given size and hands it to the listeners of
/// OnCompleteScreenshotCapture.
/// </summary>
public static class ScreenshotSaver
{
	public static event Action<Texture2D> OnCompleteScreenshotCapture;

	public static void CaptureScreenshot(int width, int height, List<Camera> cameras)
	{
		var renderTexture = new RenderTexture(width, height, 24);
		foreach (Camera camera in cameras)
		{
			RenderTexture target = camera.targetTexture;
			camera.targetTexture = renderTexture;
			camera.Render();
			camera.targetTexture = target;
		}

		RenderTexture.active = renderTexture;
		var screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		RenderTexture.active = null;
		renderTexture.Release();

		if (OnCompleteScreenshotCapture != null)
			OnCompleteScreenshotCapture(screenshot);
	}
}
