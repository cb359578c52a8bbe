/*
 * Keeps a map from each custom journey info to the live journey created for it by the globe view's
 * journey manager, and saves and restores those infos. Saving reads customJourneyInfosHelper,
 * which keys infos by name and leaves out FullyCustomJourneyInfo entries. Loading assigns that
 * property, whose setter resets everything: it destroys the current journeys and clears the
 * journey data's custom infos. It then registers each loaded info with the journey data and
 * creates a fresh journey for it.
 */
using GameResources.MapData;
using GameViews.Globe;
using GameViews.Globe.Impl;
using Newtonsoft.Json.Linq;
using static Utils.Save;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0618 // Disable 'xxx is obsoleted' warning
namespace GameData.Journeys.Impl {
	/// <summary>A class for managing the custom journeys in the game.</summary>
	public class CustomJourneyManager : MonoBehaviour, ICustomJourneyManager, ICustomJourneyManagerMutable, ICustomSave {
		/// <summary>
		/// Null when there is no globe view; AddCustomJourney, Reset and the helper setter
		/// dereference it directly, so they need a globe view to exist.
		/// </summary>
		private static JourneyManager journeyManager => GameViews.Static.globeView != null ? (JourneyManager)GameViews.Static.globeView.journeyManager : null;
		
		private readonly IDictionary<IJourneyInfo, IJourneyMutable> _customJourneys = new Dictionary<IJourneyInfo, IJourneyMutable>();

		/// <inheritdoc/>
		public IDictionary<IJourneyInfo, IJourney> customJourneys {
			get {
				// Copies into a new dictionary on every read, so callers get a snapshot typed as
				// IJourney; later additions do not show up in it.
				var ret = new Dictionary<IJourneyInfo, IJourney>();
				foreach (var kvp in _customJourneys) {
					ret.Add(kvp.Key, kvp.Value);
				}
				return ret.AsReadOnly();
			}
		}

		/// <inheritdoc/>
		public IDictionary<IJourneyInfo, IJourneyMutable> customJourneysMutable {
			get { return _customJourneys.AsReadOnly(); }
		}

		/// <inheritdoc/>
		public IJourney GetJourneyWithName(string name) {
			var journeyInfo = customJourneyInfos.GetJourneyWithName(name);
			// Resolves the name through the journey data's custom infos first, then maps that info
			// to the journey held here, so an unknown name yields null.
			return journeyInfo != null ? _customJourneys.GetOrDefault(journeyInfo) : null;
		}

		/// <inheritdoc/>
		public IJourney AddCustomJourney(IJourneyInfo journeyInfo) {
			var journey = journeyManager.CreateJourney(journeyInfo);
			// Dictionary.Add throws on a key already present, and by then the journey has already
			// been created.
			_customJourneys.Add(journeyInfo, journey);
			return journey;
		}

		public void Reset() {
			foreach (var journey in _customJourneys.Values) {
				// The "as" cast yields null for any journey that is not a Journey.
				journeyManager.DestroyJourney(journey as Journey);
			}
			_customJourneys.Clear();

			// Also clears the journey data's infos, so both stores end up empty together.
			customJourneyInfos.Reset();
		}

		public void OnSaveOrLoad(ref JToken saveData, Operation operation) {
			if (operation == Operation.Load) {
				// Loading goes through the helper setter, which rebuilds all journeys; saving
				// reads its getter under the same key.
				customJourneyInfosHelper = Utils.Save.DoLoadFor<IDictionary<string, IJourneyInfo>>(saveData, "customJourneyInfos");
			}
			else {
				Utils.Save.DoSaveFor(customJourneyInfosHelper, saveData, "customJourneyInfos");
			}
		}

		private static IJourneyData journeyData => Static.journeyData;

		private static ICustomJourneyInfosMutable customJourneyInfos => journeyData != null ? journeyData.customJourneysMutable : null;


		/// <exclude/>
		/// <remarks>
		/// This is just a helper property of OnSaveOrLoad().  Don't call it outside of that method!
		/// </remarks>
		public IDictionary<string, IJourneyInfo> customJourneyInfosHelper {
			get {
				if (_customJourneys.Count > 0) {
					var ret = new Dictionary<string, IJourneyInfo>();
					foreach (var kvp in _customJourneys) {
						var journeyInfo = kvp.Value.journeyInfo;

						// We want to exclude custom journeys that weren't added to the journey data.
						if (!(journeyInfo is FullyCustomJourneyInfo)) {
							// Keyed by the map key's name but storing the journey's own info; a
							// repeated name overwrites, so the later entry wins.
							ret[kvp.Key.name] = kvp.Value.journeyInfo;
						}
					}
					// An empty result becomes null, so nothing is written when only fully custom
					// journeys exist.
					return ret.Count > 0 ? ret : null;
				}
				return null;
			}

			set {
				// Resetting first makes a load replace the current state instead of merging into
				// it.
				Reset();
				if (value != null) {
					foreach (var kvp in value) {
						var journeyInfo = kvp.Value;
						customJourneyInfos.AddCustomJourney(journeyInfo);
						// Only the values are used; the keys are ignored, and the indexer
						// overwrites rather than throwing on a repeated info.
						_customJourneys[journeyInfo] = journeyManager.CreateJourney(journeyInfo);
					}
				}
			}
		}
	}
}
