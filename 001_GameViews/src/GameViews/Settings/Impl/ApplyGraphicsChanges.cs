/*
 * Enables an Apply button while any graphics settings container has pending changes. When Apply is
 * pressed, it merges those changes and commits them to the screen and quality settings. Each
 * container writes its changes into one settings record that starts from the current state. Only
 * the VSync and resolution parts the record flags are applied, and a settings-changed event is
 * raised two frames later if anything changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GameData;

namespace GameViews.Settings.Impl
{
	public class ApplyGraphicsChanges : MonoBehaviour
	{
		public IApplyableGraphicsSettingsContainer[] graphicsSettings;

		Button _applyButton;

		public void OnApplySettingsClicked ()
		{
			ApplyPendingChanges();
		}

		public void DiscardPendingChanges ()
		{
			// Containers whose Result is null are skipped, both here and in the other loops.
			if (graphicsSettings != null) {
				foreach (var container in graphicsSettings) {
					var cont = container.Result;
					if (cont != null) cont.DiscardPendingChanges();
				}
			}
		}

		void Awake ()
		{
			_applyButton = GetComponent<Button>();
		}

		/// <summary>
		/// Rechecks all containers every frame, so the button turns on and off as soon as any
		/// container gains or loses pending changes.
		/// </summary>
		void Update ()
		{
			_applyButton.interactable = pendingChangesExist;
		}

		bool pendingChangesExist {
			get
			{
				bool exist = false;
				if (graphicsSettings != null) {
					foreach (var container in graphicsSettings) {
						var cont = container.Result;
						if (cont != null) exist = exist || cont.hasChanges;
					}
				}
				return exist;
			}
		}

		void ApplyPendingChanges()
		{
			Utils.Log ("Applying Graphics Settings Changes");

			if (GameData.Static.game != null) {
				GameData.Static.game.gameAudio.sfxController.PlayUICommitSFX ();
			}

			// Seeding the record with the live fullscreen, resolution and VSync values means that
			// settings no container changes keep their current values.
			var needsChanges = new GraphicsSettingsData ();
			needsChanges.fullScreen = Utils.Screen.fullScreen;
			needsChanges.resolution = Utils.Screen.currentResolution;
			needsChanges.vSyncMode = QualitySettings.vSyncCount;

			if (graphicsSettings != null) {
				foreach (var container in graphicsSettings) {
					{
						var cont = container.Result;
						if (cont != null) cont.ApplyChangesTo (ref needsChanges);
                    }
				}
			}

			bool changesMade = false;

			if (needsChanges.needsVSyncChange) {
				Utils.Log ("ApplyGraphicsChanges: Changing VSync mode to: " + needsChanges.vSyncMode.ToString());
				// One assignment sets QualitySettings.vSyncCount and stores the same value in
				// PlayerPrefs under the VSyncMode key.
				PlayerPrefs.SetInt ("VSyncMode", QualitySettings.vSyncCount = needsChanges.vSyncMode);
				changesMade = true;
			}

			if (needsChanges.needsResolutionChange) {
				Utils.Log (
					"ApplyGraphicsChanges: Changing resolution to: " +
						needsChanges.resolution.width.ToString() + "x" + needsChanges.resolution.height.ToString() +
						(needsChanges.fullScreen ? "(fullscreen)" : "(windowed)"));
				Utils.Screen.SetResolution(needsChanges.resolution, needsChanges.fullScreen);
				changesMade = true;
			}

			if (changesMade) {
				StartCoroutine (DelayedTriggerEvent ());
			}
		}

		/// <summary>
		/// Waits for the end of two frames before raising the event, so listeners are told after
		/// the new settings have run for two frames rather than in the same frame.
		/// </summary>
		IEnumerator DelayedTriggerEvent ()
		{
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			DynamicEvent.Raise("GraphicsSettingsChanged");
		}
	}
}
