/*
 * Shows an end-of-journey summary panel that cycles through one statistic line at a time and
 * offers share, cancel or continue buttons depending on how it was opened. Opening sets a mode,
 * which switches the buttons, and then calls Show. The show/hide hooks inherited from the base
 * class then drive the rest. When the view leaves the hidden state, it builds the list of titles,
 * fills the header and switches the globe into an overview look. Once fully shown, it starts a
 * timer that advances the carousel. When it leaves the shown state, it stops the timer and
 * restores the globe, and once hidden it destroys the current statistic. All game state is read
 * through static accessors at the bottom of the class, so each value is looked up again at the
 * moment it is used.
 */
using Game;
using GameData;
using GameData.Journeys;
using GameResources;
using GameResources.MapData;
using GameViews.FullScreenQuestion;
using GameViews.Globe;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Player;

namespace GameViews.Overview
{
	public class OverviewView : ShowHideViewUsingAnimatorBase, IShowHideView, IOverviewView
	{
		/// <summary>
		/// Selects which button layout the view uses; the mode setter applies the layout as soon as
		/// the value is assigned.
		/// </summary>
		public enum OverviewViewMode
		{
			Share,
			GameComplete
		}

		private OverviewViewMode _mode = OverviewViewMode.Share;
		public OverviewButton overviewButton;

		/// <summary>
		/// Position in titles of the statistic currently on screen; it is reset to 0 each time the
		/// titles are regenerated.
		/// </summary>
		private int titlesIndex = 0;
		private List<string> titles = new List<string>();

		private CanvasGroup canvasGroup;
		public GameObject cancelButton;
		public GameObject shareButton;
		public GameObject continueButton;
		public GameObject loading;

		private Text aroundTheWorldInText;
		private Text inXDaysText;
		private Text andCountingText;
		
		private Transform statisticPanel;
		private OverviewStatistic statistic;
		public OverviewStatistic statisticPrefab;

		private Timer advanceStatisticTimer;
		/// <summary>
		/// Seconds each statistic stays visible before the carousel advances on its own.
		/// </summary>
		private float advanceStatisticTime = 2.25f;

		public OverviewViewMode mode
		{
			get
			{
				return _mode;
			}
			// Assigning the mode is what switches the buttons, so the layout only changes when
			// this setter runs.
			private set
			{
				_mode = value;
				if (mode == OverviewViewMode.Share)
				{
					ShowShareMode();
				}
				else if (mode == OverviewViewMode.GameComplete)
				{
					ShowCompleteMode();
				}
			}
		}

		public bool showOverviewButton {
			get {
				return overviewButton.isShown;
			}
			set {
				overviewButton.isShown = value;
			}
		}

		/// <summary>
		/// The mode is set before Show so the buttons are already in their final state when the
		/// show animation starts.
		/// </summary>
		public void OpenInShareMode ()
		{
			mode = OverviewViewMode.Share;

			Show ();
		}

		public void OpenInGameCompleteMode ()
		{
			mode = OverviewViewMode.GameComplete;

			Show ();
		}

		/// <summary>
		/// Share mode allows backing out with Cancel; Continue is hidden.
		/// </summary>
		private void ShowShareMode ()
		{
			cancelButton.SetActive (true);
			shareButton.SetActive (true);
			continueButton.SetActive (false);
			loading.SetActive (false);
		}

		/// <summary>
		/// Complete mode replaces Cancel with Continue, so the player can only move on or share.
		/// </summary>
		private void ShowCompleteMode ()
		{
			cancelButton.SetActive(false);
			shareButton.SetActive(true);
			continueButton.SetActive(true);
            loading.SetActive(false);
		}

		#region Overidable Methods

		/// <summary>
		/// Looks up every child by its exact object name, so renaming any of these objects in the
		/// scene breaks this lookup. The canvas starts non-interactable so the hidden panel does
		/// not take clicks.
		/// </summary>
		void Awake ()
		{
			GameObject overviewViewCanvas = gameObject.FindChildWithName ("OverviewViewCanvas");
			GameObject overviewView = overviewViewCanvas.FindChildWithName("OverviewViewView");

			showHideAnimator = overviewView.GetComponent<Animator>();
			canvasGroup = overviewView.GetComponent<CanvasGroup> ();

			GameObject header = overviewView.FindChildWithName ("Header");
			GameObject aroundTheWorldIn = header.FindChildWithName ("Around the world in");
			GameObject inXDays = header.FindChildWithName ("In X Days");
			GameObject andCounting = header.FindChildWithName ("And counting");
			aroundTheWorldInText = aroundTheWorldIn.GetComponent<Text> ();
			inXDaysText = inXDays.GetComponent<Text> ();
			andCountingText = andCounting.GetComponent<Text> ();

			GameObject footer = overviewView.FindChildWithName ("Footer");
			statisticPanel = footer.FindChildWithName ("Stats").transform;

			advanceStatisticTimer = new Timer();

			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
		}


		
		/// <summary>
		/// Runs as the view leaves the hidden state: it enables input, rebuilds the titles, shows
		/// the first one and fills the header. When there is no player, the titles are null and the
		/// method returns before the header, the globe transition and the base call run.
		/// </summary>
		protected override void OnFullyHiddenEnd ()
		{
			canvasGroup.interactable = true;
			canvasGroup.blocksRaycasts = true;

			titles = GenerateCarouselTitles ();
			if (titles == null) return; // If we don't have the data to show, we don't show it.
			titlesIndex = 0;
			ShowStatistic (titles[titlesIndex]);
			aroundTheWorldInText.text = player.haveDied ? "ENDED AFTER" : "AROUND THE WORLD IN";
			// Pluralises the day count: 1 gives "1 DAY", and 80 gives "80 DAYS".
			inXDaysText.text = player.dayNumberAdjustedForDateLine.ToString () + " DAY" + (player.dayNumberAdjustedForDateLine == 1 ? string.Empty : "S");
			// The "and counting" line is only shown while the run is still in progress.
			andCountingText.text = player.completedRunthrough ? string.Empty : "AND COUNTING...";

			TransitionGlobeSettingsIn ();

			base.OnFullyHiddenEnd ();
		}

		/// <summary>
		/// Input is turned off first so nothing can be clicked during the hide. The current
		/// statistic object is destroyed rather than just hidden, because a fresh one is created on
		/// the next show.
		/// </summary>
		protected override void OnFullyHiddenBegin ()
		{
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;

			if (statistic)
			{
				Destroy (statistic.gameObject);
			}


			base.OnFullyHiddenBegin ();
		}

		/// <summary>
		/// Removing the handler here pairs with the += in OnFullyShownBegin. Without it, each later
		/// show would add another subscription, and the carousel would advance several times per
		/// tick.
		/// </summary>
		protected override void OnFullyShownEnd ()
		{
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;

			advanceStatisticTimer.OnComplete -= HandleOnCompleteAdvanceStatisticTimer;

			TransitionGlobeSettingsOut ();

			base.OnFullyShownEnd ();
		}

		/// <summary>
		/// The carousel only starts auto-advancing once the view is fully shown.
		/// </summary>
		protected override void OnFullyShownBegin ()
		{
			canvasGroup.interactable = true;
			canvasGroup.blocksRaycasts = true;


			advanceStatisticTimer.OnComplete += HandleOnCompleteAdvanceStatisticTimer;
			SetAndStartAdvanceStatisticTimer ();

			base.OnFullyShownBegin ();
		}

		/// <summary>
		/// The timer only advances when Loop is called, so ticking it here each frame is what makes
		/// OnComplete fire; nothing is ticked while the object is inactive.
		/// </summary>
		protected override void OnViewUpdate ()
		{
			base.OnViewUpdate ();

			if (isActiveAndEnabled) {
				advanceStatisticTimer.Loop ();
			}
		}

		public void OnClickCancelButton ()
		{
			Utils.Log ("User clicked Cancel");
			if (game != null)
			{
				game.gameAudio.sfxController.PlayUIClickSFX();
			}
			gameController.HideOverview ();
		}

		/// <summary>
		/// Sharing needs the playthrough id from the multiplayer data; without it, the player gets
		/// an apology dialog instead of a link.
		/// </summary>
		public void OnClickShareButton ()
		{
			Utils.Log ("User clicked Share");
			if (game != null)
			{
				game.gameAudio.sfxController.PlayUIClickSFX();
			}

			string playthroughID = gameData.multiplayerData.currentPlaythroughId;
			if (playthroughID == null)
			{
				Utils.Log ("Could not generate game share as it hasn't yet been uploaded to Parse (or we're not logged in yet).");

				QuestionData noInternetPostQuestionData = new QuestionData();
				noInternetPostQuestionData.titleText = "Apologies!";
				noInternetPostQuestionData.contentText = "Your journey could not be shared. Make sure you have connected to the internet since starting the current journey, and try again.";
				
				noInternetPostQuestionData.possibleResponses = new List<PossibleResponseData>() {
					new PossibleResponseData("Okay", () => {
						fullScreenQuestionView.isShown = false;
						if (game != null)
						{
							game.gameAudio.sfxController.PlayUIClickSFX ();
						}
					})
				};
				
				fullScreenQuestionView.ShowWithQuestion(noInternetPostQuestionData);
			} else {

				const string PARSE_ORG_STR = "parse";
				string domain = "www.journeys.example";

				string playerName = game != null ? game.store.userDisplayName : null;

				// The id and the optional player name are escaped as they are appended. The
				// platform value is always added last.
				string urlStr = "http://" + 
					(domain != null ? domain : PARSE_ORG_STR) + 
						"/80days/journeys/?id=" + Utils.WWW.EscapeURL(playthroughID);
				if (playerName != null) urlStr += "&playerName=" + Utils.WWW.EscapeURL(playerName);
				urlStr += "&platform=desktop";
				
				// Query values are escaped as they are appended; the scheme and separators stay as they are.
				Utils.Log("Generated share URL is: " + urlStr);

				QuestionData shareQuestionData = new QuestionData();
				shareQuestionData.titleText = "Share";
				shareQuestionData.contentText = "This will open your personal journey page in your browser. You can share this link, ";
				// The wording depends on whether the journey has ended (death or a completed run)
				// or is still in progress.
				if (player.haveDied || player.completedRunthrough)
				{
					shareQuestionData.contentText += "or bookmark it as a record of this trip.";
				}
				else 
				{
					shareQuestionData.contentText += "and it will be kept updated as you travel.";
				}

				
				shareQuestionData.possibleResponses = new List<PossibleResponseData>() {
					new PossibleResponseData("Okay", () => {
						Application.OpenURL(urlStr);
						fullScreenQuestionView.isShown = false;
					}),
					
					new PossibleResponseData("Cancel", () => {
						fullScreenQuestionView.isShown = false;
					})
				};
				
				fullScreenQuestionView.ShowWithQuestion(shareQuestionData);		
			}
		}
		
		/// <summary>
		/// During the epilogue, the buttons are swapped for a loading indicator before the overview
		/// hides, so Continue cannot be pressed twice.
		/// </summary>
		public void OnClickContinueButton ()
		{
			Utils.Log ("User clicked Continue");
			
			if (game.epilogueActive)
			{
				HideButtonsAndDisplayLoading();
			}
			
			gameController.HideOverview ();
		}

		private void HideButtonsAndDisplayLoading() {
			shareButton.SetActive(false);
			continueButton.SetActive(false);
			loading.SetActive(true);
		}

		private void UpdateAutoStatisticScroll ()
		{
			advanceStatisticTimer.Loop ();
		}

		/// <summary>
		/// The previous statistic is only asked to hide, not destroyed, and the field then points
		/// at a new instance. The back-reference to this view lets a click on the statistic call
		/// ClickedOverviewStatistic.
		/// </summary>
		private void ShowStatistic (string text)
		{
			HideStatistic ();

			statistic = Instantiate(statisticPrefab);
			statistic.transform.SetParent (statisticPanel, false);
			statistic.overviewView = this;
			statistic.text.text = text;
			statistic.Show ();
		}

		private void HideStatistic ()
		{
			if (statistic == null) return;

			statistic.Hide ();
		}
		
		/// <summary>
		/// Restarting the timer after a manual advance gives the new title its full display time,
		/// instead of letting a timer that is part-way through skip it early.
		/// </summary>
		public void ClickedOverviewStatistic (OverviewStatistic statistic)
		{
			ShowNextStatistic ();
			SetAndStartAdvanceStatisticTimer ();
			if (game != null)
			{
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX ();
			}
		}

		private void HandleOnCompleteAdvanceStatisticTimer ()
		{
			ShowNextStatistic ();
			SetAndStartAdvanceStatisticTimer ();
		}

		/// <summary>
		/// Stop, then Set, then Start makes every call begin a fresh full countdown, whatever state
		/// the timer was in.
		/// </summary>
		private void SetAndStartAdvanceStatisticTimer ()
		{
			advanceStatisticTimer.Stop ();
			advanceStatisticTimer.Set (advanceStatisticTime);
			advanceStatisticTimer.Start ();
		}

		private void ShowNextStatistic ()
		{
			// The index moves forward one step through GetLoopingIndex on the titles list, and the
			// title at that index is shown.
			titlesIndex = titles.GetLoopingIndex (titlesIndex + 1);
			ShowStatistic (titles[titlesIndex]);
		}

		/// <summary>
		/// Builds the carousel lines in a fixed order: cities visited, total miles, favourite
		/// transport, finishing balance, miles per medium, amount spent (completed runs only) and
		/// the character lines. It returns null only when there is no player.
		/// </summary>
		private List<string> GenerateCarouselTitles ()
		{
			if (player == null) return null;

			List<string> titles = new List<string> ();

			IRouteHistory routehistory = player.routeHistory;

			bool completedRunthrough = player.completedRunthrough;

			string visitedString = string.Format("VISITED {0} OF {1} CITIES", player.numberOfCitiesVisited, gameData.cities.visibleCities.Count);
			titles.Add(visitedString);

			// Total distance
			float totalSurfaceDistance = 0;

			Dictionary<string, float> distancePerTransportType = new Dictionary<string, float>();
			Dictionary<string, float> distancePerTransportMedium = new Dictionary<string, float>();

			// Every history item adds to the total distance, but only items with a transport type
			// are counted per category and per medium.
			foreach (RouteHistoryItem item in routehistory.historyItems)
			{
				float itemSurfaceDistance = item.surfaceDistance;
				totalSurfaceDistance += itemSurfaceDistance;

				if (item.transportType != null)
				{
					// Compile distance per transport category
					string transportCategory = mapData.TransportCategoryFromTransportType(item.transportType);
					// Types that the map data cannot place are logged and grouped under "unknown",
					// so their distance still counts.
					if (transportCategory == null)
					{
						Utils.Log(Utils.LogType.Warning, string.Format("Transport category for type unknown: {0}", item.transportType));
						transportCategory = "unknown";
					}

					if (distancePerTransportType.ContainsKey(transportCategory))
					{
						distancePerTransportType[transportCategory] += itemSurfaceDistance;
					}
					else
					{
						distancePerTransportType.Add(transportCategory, itemSurfaceDistance);
					}

					// Compile distance per transport medium
					string transportMedium = mapData.TransportMediumFromTransportType(item.transportType);
					if (transportMedium == null)
					{
						Utils.Log(Utils.LogType.Warning, string.Format("Transport medium for type unknown: {0}", item.transportType));
						transportMedium = "unknown";
					}

					if (distancePerTransportMedium.ContainsKey(transportMedium))
					{
						distancePerTransportMedium[transportMedium] += itemSurfaceDistance;
					}
					else
					{
						distancePerTransportMedium.Add(transportMedium, itemSurfaceDistance);
					}
				}
			}
				
			// Surface distance is converted to miles and rounded to a whole number; for example,
			// 1234.6 miles becomes "TRAVELLED 1235 MILES".
			float roundedTotalDistance = GlobeMaths.SurfaceDistanceInMiles(totalSurfaceDistance);
			roundedTotalDistance = Mathf.Round(roundedTotalDistance);
			string roundedTotalDistanceString = roundedTotalDistance.ToString();

			string travelledString = string.Format("TRAVELLED {0} MILES", roundedTotalDistanceString);
			titles.Add(travelledString);


			// Favourite transport category
			float highestTransportCategoryDistance = 0f;
			string highestTransportCategory = null;

			// The favourite is the category with the largest distance above zero. Ties keep the
			// category enumerated first, and a history with no typed items adds no favourite line.
			foreach (string transportCategory in distancePerTransportType.Keys)
			{
				float distance = distancePerTransportType[transportCategory];
				if (distance > highestTransportCategoryDistance)
				{
					highestTransportCategoryDistance = distance;
					highestTransportCategory = transportCategory;
				}
			}

			if (highestTransportCategory != null)
			{
				string favouriteTransportString = string.Format("FAVOURITE TRANSPORT: {0}", highestTransportCategory.ToUpper());
				titles.Add(favouriteTransportString);
			}


			// Finishing balance

			if (player != null)
			{
				// The balance is shown as an absolute value with group separators, and the debt
				// wording is added for negative values: for example, -1500 gives "FINISHING
				// BALANCE: £1,500 IN DEBT".
				int finishingBalance = player.ValueOfInkCounter("final_finances");
				string finishingBalanceString =
					string.Format("{0:N0}", Mathf.Abs(finishingBalance));

				string finishingBalanceStatement =
					string.Format("FINISHING BALANCE: £{0} {1}",
						finishingBalanceString,
						finishingBalance < 0 ? "IN DEBT" : string.Empty);
				titles.Add(finishingBalanceStatement);
			}
				

			// Travelled Distance Per Medium
			foreach (string transportMedium in distancePerTransportMedium.Keys)
			{
				float distance = distancePerTransportMedium[transportMedium];
				float rounded = Mathf.Round(GlobeMaths.SurfaceDistanceInMiles(distance));
				string roundedString = rounded.ToString();
				string totalTransportDistanceString = string.Format("TRAVELLED {0} MILES BY {1}", roundedString, transportMedium.ToUpper());
				titles.Add(totalTransportDistanceString);
			}

			// Total Amount Spent
			if (completedRunthrough)
			{
				string amountSpentString = player.amountSpentOnTrip.ToStringWithCommas();
				string amountSpentFormatted = string.Format("TOTAL AMOUNT SPENT: {0}", amountSpentString);
				titles.Add(amountSpentFormatted);
			}

			// Character
			if (player.currentCharacter != null)
			{
				string characterBasedOnDecisionString = string.Format("CHARACTER: {0}", player.currentCharacter.ToString().ToUpper());
				titles.Add(characterBasedOnDecisionString);

				// The manner and skill lines are text fetched from the story at fixed paths,
				// parsed for markup and upper-cased.
				string tryingToImpress = TextMarkup.Parse(game.TextFromInkAt(":character_levels:stylecheck")).ToUpper();
				string tryingToImpressString = string.Format("MANNER: {0}", tryingToImpress);
				titles.Add(tryingToImpressString);

				// A dead player gets a fixed line in place of the two skill and relationship
				// lines.
				if (player.haveDied)
				{
					string deadString = "VALETING: NO MORE";
					titles.Add(deadString);
				}
				else 
				{
					string helpingFoggString = TextMarkup.Parse(game.TextFromInkAt(":character_levels:skillcheck")).ToUpper();
					string helpingFoggStatement = string.Format("VALETING: {0}", helpingFoggString);
					titles.Add(helpingFoggStatement);

					string rivalryString = TextMarkup.Parse(game.TextFromInkAt(":character_levels:tensioncheck")).ToUpper();
					string rivalryFormatted = string.Format("RELATIONS WITH FOGG: {0}", rivalryString);
					titles.Add(rivalryFormatted);
				}
			}
			
			return titles;
		}

		/// <summary>
		/// Puts the globe into overview presentation: a special gradient, auto-spin, no cities, no
		/// input, the incident trail shown, ghosts and the player marker hidden, and the player's
		/// clock paused.
		/// </summary>
		private void TransitionGlobeSettingsIn()
		{
			globeController.ShowGradientNamed ("overview");
			globeCameraControls.CancelAutomaticMovement ();
			globeCameraControls.autoSpin = true;
			globeView.cityManager.showCities = false;
			globeController.globeInteractionEnabled = false;
			globeView.showLocalPlayerIncidentBreadcrumbTrail = true;
			globeView.showMultiplayerGhosts = false;
			globeView.player.hidden = true;
			player.SetClockPaused (true);
		}

		/// <summary>
		/// Reverses each setting made by TransitionGlobeSettingsIn, including unpausing the clock,
		/// so the two must be kept in step.
		/// </summary>
		private void TransitionGlobeSettingsOut ()
		{
			globeController.ShowGradientNamed ();
			globeCameraControls.autoSpin = false;
			globeView.cityManager.showCities = true;
			globeController.globeInteractionEnabled = true;
			globeView.showLocalPlayerIncidentBreadcrumbTrail = false;
			globeView.showMultiplayerGhosts = true;
			globeView.player.hidden = false;
			player.SetClockPaused (false);
		}

		#endregion

		private static IGameData gameData
		{
			get { return GameData.Static.gameData; }
		}

		private static IGame game
		{
			get {
				return gameData.game;
			}
		}

		private static IPlayer player {
			get {
				return gameData.player;
			}
		}

		private static IMapData mapData {
			get {
				return GameResources.Static.mapData;
			}
		}

		/// <summary>
		/// The game-dependent accessors return null when no game exists, so callers that skip their
		/// own null check depend on a game being present.
		/// </summary>
		private static GameController gameController {
			get {
				return game != null ? game.gameController : null;
			}
		}

		private static GlobeController globeController {
			get {
				return game != null ? game.globeController : null;
			}
		}

		private static GlobeCameraControls globeCameraControls {
			get {
				return game != null ? game.globeCameraControls : null;
			}
		}
		
		private static IGlobeView globeView {
			get {
				return Static.globeView;
			}
		}
		
		private static IFullScreenQuestionView fullScreenQuestionView {
			get {
				return Static.fullScreenQuestionView;
			}
		}
	}
}
