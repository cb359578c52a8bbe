/*
 * Captures the screen, shows the result in a framed preview and saves it as a numbered file in a
 * screenshots folder on the desktop. TakeScreenshotAndDisplay flashes, starts an asynchronous
 * capture and shows the view. The completion handler then fades the image in, wraps the texture in
 * a sprite and exports it. While the view is shown, the game clock is paused on the external-pause
 * layer, and any interaction with the globe camera hides the view again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using GameData;
using Opencoding.CommandHandlerSystem;
using System.IO;

namespace GameViews.Screenshot
{
	public class ScreenshotView : ShowHideViewUsingAnimatorBase, IShowHideView, IScreenshotView
	{
		public ScreenshotExportFormat exportFormat;
		public ScreenshotCameraFlash flash;
		public RectTransform screenshotImageContainer;
		public RectTransform screenshotImageFrame;
		public Image screenshotImage;
		public Text pathText;
		public FloatTween screenshotOpacityTween;
		public ScreenshotButton screenshotButton;
		public OpenFolderPath folderPathButton;

		public float resolutionScaleFactor = 1f;

		public bool showScreenshotButton {
			get {
				return screenshotButton.isShown;
			}
			set {
				screenshotButton.isShown = value;
			}
		}

		/// <summary>
		/// Holds the globe-interaction listener so it can be removed in OnDestroy and not outlive
		/// this view.
		/// </summary>
		DynamicEventHelper _eventHelper = new DynamicEventHelper();

		#region Overidable Methods
		
		void Awake ()
		{
			showHideAnimator = gameObject.FindChildWithName ("ScreenshotViewCanvas").FindChildWithName ("ScreenshotView").GetComponent<Animator>();
			screenshotOpacityTween = new FloatTween(0);
			
			_eventHelper.AddListener("UserInteractedWithGlobeCamera", (src, args) => OnUserInteractedWithGlobe());

			isShown = false;
		}
		
		void OnDestroy()
		{
			_eventHelper.RemoveAllListeners();
		}
		
		void OnUserInteractedWithGlobe()
		{
			Hide();
		}

		/// <summary>
		/// The pause is tied to the shown flag: showing adds an external-pause command, and hiding
		/// cancels that layer's command.
		/// </summary>
		protected override void OnShownValueChanged ()
		{
			base.OnShownValueChanged ();

			
			if (isShown) {
				GameData.Static.clock.PauseTime(ClockLayer.ExternalPause);
			}
			else {
				GameData.Static.clock.CancelTimeCommandForLayer(ClockLayer.ExternalPause);
			}
		}
		
		protected override void OnViewUpdate ()
		{
			base.OnViewUpdate ();
			
			UpdateScreenshotOpacityTween();
		}
		
		private void UpdateScreenshotOpacityTween()
		{
			// Unscaled delta is used, so the fade-in does not depend on Time.timeScale.
			screenshotOpacityTween.Loop(Time.unscaledDeltaTime);
			screenshotImage.color = Color.white.SetAlpha (screenshotOpacityTween.currentValue);
		}
		
		public void TakeScreenshotAndDisplay()
		{
			flash.Flash ();

			// The opacity is reset to 0 so the previous image is invisible until the new capture
			// completes and fades in.
			screenshotOpacityTween.Stop();
			screenshotOpacityTween.currentValue = 0;

			// The capture size is the screen size times the scale factor, rounded down; for
			// example, 1920x1080 at 0.5 gives 960x540.
			int resWidth = Mathf.FloorToInt (Screen.width * resolutionScaleFactor);
			int resHeight = Mathf.FloorToInt (Screen.height * resolutionScaleFactor);
			// The handler is subscribed before the capture starts and removes itself when it runs,
			// so each capture is handled once.
			ScreenshotSaver.OnCompleteScreenshotCapture += HandleOnCompleteScreenshotCapture;
			ScreenshotSaver.CaptureScreenshot (resWidth, resHeight, GetCameras());

			screenshotImageFrame.SetSize (ExpandToBound(new Vector2(resWidth, resHeight), screenshotImageContainer.GetSize()));

			Show ();
		}

		/// <summary>
		/// Destroys the sprite created for the preview so each screenshot does not leave one
		/// behind.
		/// </summary>
		public void PressCloseButton ()
		{
			Hide ();
			Destroy (screenshotImage.sprite);
			screenshotImage.sprite = null;
		}

		private List<Camera> GetCameras()
		{
			// The two named UI cameras are removed from the list so their layers are left out of
			// the captured image.
			var cameraList = Camera.allCameras.ToList ();
			cameraList.Remove (GameObject.Find ("UI Camera - NonScreenshot").GetComponent<Camera> ());
			cameraList.Remove (GameObject.Find ("UI Camera - FadeOutAndFullScreenQuestion").GetComponent<Camera> ());
			return cameraList;
		}

		/// <summary>
		/// Scales the image uniformly to the largest size that fits the box. For example, 1920x1080
		/// in an 800x600 box gives ratios of 0.4167 and 0.5556, so it takes 0.4167 and returns
		/// 800x450. A zero dimension gives a ratio of 0, which makes the result zero-sized.
		/// </summary>
		private Vector2 ExpandToBound(Vector2 image, Vector2 boundingBox)
		{
			float w = 0, h = 0;
			if (image.x != 0)
				w = boundingBox.x/image.x;
			if (image.y != 0)
				h = boundingBox.y/image.y;
			
			float scale = Math.Min(w,h);
			
			Vector2 scaledImage = new Vector2(image.x*scale, image.y*scale);
			
			return scaledImage;
		}

		private void HandleOnCompleteScreenshotCapture (Texture2D screenshot)
		{
			screenshotOpacityTween.Tween (0, 1, 1);

			screenshot.Apply();
			
			Sprite outputSprite = Sprite.Create(screenshot, new Rect (0, 0, screenshot.width, screenshot.height), new Vector2 (0.5f, 0.5f));
			screenshotImage.sprite = outputSprite;

			ScreenshotExportSettings exportSettings = ExportScreenshot (screenshot);

			pathText.text = "Saved to " + exportSettings.filePath;
			ScreenshotSaver.OnCompleteScreenshotCapture -= HandleOnCompleteScreenshotCapture;
		}

		private ScreenshotExportSettings ExportScreenshot(Texture2D screenshot)
		{
			ScreenshotExportSettings exportSettings = null;

			string imgPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify) + "/80 Days Screenshots";

			string imgName = string.Empty;

			// Counts up from 1 until it finds an index whose .png file does not exist yet, so an
			// existing screenshot is never overwritten.
			int index = 0;
			bool checkFiles = false;
			while (!checkFiles) {
				index++;
				imgName = string.Format("{0}_{1}", (Application.productName.Replace(" ", string.Empty).ToLower() + "_postcard"), index.ToString());
				string output = imgPath + "/" + imgName + ".png";
				if (!File.Exists(output)) {
					checkFiles = true;
				}
			}

			// Points the open-folder button at the folder the file is written to.
			folderPathButton.folderPath = imgPath;

			exportSettings = new ScreenshotExportSettings(screenshot, imgPath, imgName, exportFormat, 0);
			
			ScreenshotExporter.Export(exportSettings);

			return exportSettings;
		}
		
		#endregion
	}
}
