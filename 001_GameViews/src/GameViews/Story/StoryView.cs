using GameResources.MapData;
using UnityEngine;

namespace GameViews.Story {
	/// <summary>
	/// Tells the story: its opening when the player first explores (begins in London), then each
	/// part of a journey's story as the journey reaches it, its departure part first. A new part
	/// takes the place of any story still shown.
	/// </summary>
	public class StoryView : ShowHideViewUsingAnimatorBase, IStoryView {

		public StoryViewContents contents;

		private DynamicEventHelper _eventHelper = new DynamicEventHelper ();

		public bool hasStory {
			get {
				return contents.hasStory;
			}
		}

		public string currentText {
			get {
				return contents.currentText;
			}
		}

		public void EnableDebugFastMode () {
			contents.EnableDebugFastMode ();
		}

		/// <summary>
		/// Tells the story from the given stitch path.
		/// </summary>
		public void TellStoryFrom (string stitchPath) {
			if (story.ContinueFrom (stitchPath) != null) {
				ShowNewStory ();
			}
		}

		private void ShowNewStory () {
			Show ();
			contents.ShowNewStory ();
		}

		private void Awake () {
			showHideAnimator = GetComponent<Animator> ();

			_eventHelper.AddListener ("PlayerExploredCurrentCity", (source, args) => {
				// The story begins once, though other parts (the bank's) may have been told before.
				if (story.state.NumberOfChunks == 0 || !story.state.LatestChunk.HasReadStitchNamed (":start")) {
					story.Begin ();
					ShowNewStory ();
				}
			});
			_eventHelper.AddListener ("PlayerJourneyStoryPoint", (source, args) => {
				var journey = (IJourneyInfo)args.data ["journey"];
				bool departure = (int)args.data ["section"] == 0;
				TellStoryFrom (":" + (departure ? journey.departKnot : journey.storyKnot));
			});
		}

		private void OnDestroy () {
			_eventHelper.RemoveAllListeners ();
		}

		private static Teltedor.Story story {
			get {
				return GameData.Static.game.story;
			}
		}
	}
}
