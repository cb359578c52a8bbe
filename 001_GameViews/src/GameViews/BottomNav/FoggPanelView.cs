/*
 * Runs Fogg's speech bubbles and the bribe negotiation that follows a city pick on the globe.
 * Bubbles wait in a FIFO queue, and at most one view is on screen, held in
 * currentSpeechBubbleView. Listeners registered in Awake add text bubbles, react to a city
 * selected on the globe, and clear bubbles on a mouse press outside the bubble. The bribe flow
 * moves through bribeState: a delayed "Negotiate!" bubble (Initial), an optional item-help bubble
 * (Items), then bribe buttons (Confirm). A bribe button click applies the chosen number of days
 * and clears everything. Update fades the panel's CanvasGroup toward full opacity, or toward zero
 * when there is no player or the player is without Fogg.
 */
using GameResources.MapData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameViews.BottomNav
{
    public class FoggPanelView : MonoBehaviour, IFoggPanelView {

        public BottomNavViewHealth health;

        public float foggFadeSpeed = 2.0f;

        public FoggSpeechBubbleView speechBubbleViewPrefab;

        private FoggSpeechBubbleView currentSpeechBubbleView;
        private List<FoggBubbleItem> foggBubbleQueue;

        public GameObject bubbleAnchor;

        /// <summary>
        /// Set when a bribe is offered. It is cleared by a new city pick or when the bribe cannot
        /// be afforded. The delayed bubbles check it before showing.
        /// </summary>
        private IJourneyInfo journeyForBribe;

        /// <summary>
        /// Kept so OnDestroy can remove exactly the delegates that Awake registered.
        /// </summary>
        private EventHandler<DynamicEvent.Args> _mouseDownHandler;
        private EventHandler<DynamicEvent.Args> _addFoggSpeechBubbleToQueueHandler;
        private EventHandler<DynamicEvent.Args> _clickCityOnGlobeButtonHandler;

        enum BribeState
        {
            BribeStateNone,
            BribeStateInitial,
            BribeStateItems,
            BribeStateConfirm
        };

        BribeState bribeState;

        public float pauseBeforeBribeOptions = 0.4f;

        private static Game.IGame game
        {
            get { return GameData.Static.game; }
        }

        GameData.IGameData gameData { get { return GameData.Static.gameData; } }

        Game.Player.IPlayer player { get { return gameData.player; } }

        private static Game.GameController gameController { get { return GameData.Static.game.gameController; } }

        public bool showingSpeechBubble
        {
            get
            {
                return currentSpeechBubbleView != null;
            }
        }

        public void ClickFogg()
        {
            Utils.Log("Player clicked on fogg");

            game.globeControls.FocusOnPlayer();
		}


        public void ClearFoggBubbles()
        {
            foggBubbleQueue.Clear();
            HideCurrentFoggBubble();
        }


        /// <summary>
        /// Returns false only when the player is without Fogg. An invalid item is dropped but still
        /// returns true, and the queue advances whenever nothing is on screen.
        /// </summary>
        public bool AddFoggBubble(FoggBubbleItem data)
        {
            if (player.withoutFogg)
            {
                return false;
            }
            if (data.IsValid())
            {
                foggBubbleQueue.Add(data);
            }

            if (currentSpeechBubbleView == null)
            {
                AdvanceFoggBubbleQueue();
            }

            return true;
        }

        //表示中の吹き出しを削除し、キューから次の吹き出しを表示
        public void AdvanceFoggBubbleQueue()
        {
            // Hides the current bubble first, so only one view exists at a time; an empty queue
            // just leaves nothing shown.
            HideCurrentFoggBubble();

            if (foggBubbleQueue.Count > 0)
            {
                ShowFoggBubble(foggBubbleQueue[0]);
                foggBubbleQueue.RemoveAt(0);
            }
        }

        //キューの先頭の吹き出しを表示
        private FoggSpeechBubbleView ShowFoggBubble(FoggBubbleItem data)
        {
            // Parented with worldPositionStays false so the prefab keeps its local layout under
            // the anchor. Callers must hide any current bubble before calling this.
            currentSpeechBubbleView = Instantiate(speechBubbleViewPrefab);
            currentSpeechBubbleView.transform.SetParent(bubbleAnchor.transform, false);
            currentSpeechBubbleView.Show();

            currentSpeechBubbleView.SetData(data);

            currentSpeechBubbleView.OnClickSpeechBubble += HandleOnClickSpeechBubble;
			currentSpeechBubbleView.OnClickButton += HandleOnClickButton;

            return currentSpeechBubbleView;
        }

        private void HandleOnClickSpeechBubble(FoggSpeechBubbleView bubbleView)
        {
            // Only fires for bubbles without buttons, because FoggSpeechBubbleView.OnClick returns
            // early when buttons exist.
            AdvanceFoggBubbleQueue();

            if (bribeState != BribeState.BribeStateNone)
            {
                bribeState = BribeState.BribeStateNone;
            }
        }

        private void HandleOnClickButton(FoggSpeechBubbleButtonView buttonView)
        {
			// An exact type match, so only bribe buttons go to HandleOnClickBribeButton; every
			// other button advances the bribe state.
			if(buttonView.GetType() == typeof(FoggSpeechBubbleBribeButtonView))
			{
				HandleOnClickBribeButton((FoggSpeechBubbleBribeButtonView)buttonView);
			}

			else
			{ 
                switch (bribeState)
				{
					case BribeState.BribeStateInitial:
						ShowBribeItemHelpBubble();
						break;

					case BribeState.BribeStateItems:
						ShowBribeConfirmBubble();
						break;
			
					case BribeState.BribeStateConfirm:
						//no buttons for this
						break;
				} 
			}
        }

        private void HandleOnClickBribeButton(FoggSpeechBubbleBribeButtonView buttonView)
        {
			// days is the button's 1-based position, set by AddBribeButton from the button count.
			player.BribeJourneyNumberOfDays(journeyForBribe, buttonView.days);

			ClearFoggBubbles();
        }

        private FoggSpeechBubbleView ShowFoggBubbleWithBribes(string text, IList<Game.BribeChoice> bribeChoices, int additionalFundsRequired)
        {
            var speechBubbleView = ShowFoggBubbleWithBribes(text, bribeChoices);
            speechBubbleView.ShowAdditionalFundsText(additionalFundsRequired);
            return speechBubbleView;
        }

        private FoggSpeechBubbleView ShowFoggBubbleWithBribes(string text, IList<Game.BribeChoice> bribeChoices)
        {
            // Shows the bubble directly, bypassing the queue, and then adds one bribe button per
            // choice in list order.
            var speechBubbleView = ShowFoggBubble(new FoggBubbleItem(text));

            for (int i = 0; i < bribeChoices.Count; ++i)
            {
                speechBubbleView.AddBribeButton(bribeChoices[i]);
            }

            return speechBubbleView;
        }

        //表示中の吹き出しを削除
        private void HideCurrentFoggBubble()
        {
            if (currentSpeechBubbleView != null)
            {
                // The view destroys itself once fully hidden. Nulling the reference here makes
                // showingSpeechBubble false at once.
                currentSpeechBubbleView.Hide();
                currentSpeechBubbleView = null;
            }
            
        }

        private void OnGlobeSelectedCity(ICityInfo destinationCity)
        {
            // Any previous bribe is dropped first, even if the new selection yields no journey.
            ClearBribeBubblesFromQueue();

            if (destinationCity != null && (!gameController.storyIsInProgress))
            {

                var journey = player.CurrentAvailableJourneyFor(destinationCity);
                if (journey != null)
                {
                    CheckForBribeOnJourney(journey);
                }
            }
        }

        private void CheckForBribeOnJourney(IJourneyInfo journey)
        {
            // Only journeys the player could also leave on later are offered a bribe.
            if (player.journeysAvailableToLeaveLater.Contains(journey))
            {
                int days = player.DaysUntilNextSailingOf(journey);
                Utils.Time currentTime = this.gameData.clock.currentTimeOfDay;
                journeyForBribe = journey;
                
                // Bribing is offered from morning time up to the departure time, or whenever the
                // next sailing is more than one day away. For example, with days 1 and a time past
                // departure, the can't-bribe bubble is used instead.
                if ((currentTime >= Game.Player.Constants.kPlayerMorningTime && 
                        currentTime < journey.info.departureTime)
                    || days > 1)
                {
                    StartCoroutine(ShowBribeBubbleAfterDelay(pauseBeforeBribeOptions));
                }
                else
                {
                    StartCoroutine(ShowCantBribeBubbleAfterDelay(pauseBeforeBribeOptions));
                }
            }
        }

        private IEnumerator ShowCantBribeBubbleAfterDelay(float delay)
        {
            // WaitForSeconds uses scaled time. A city pick during the wait resets journeyForBribe,
            // and the null check in ShowCantBribeBubble then skips the bubble.
            yield return new WaitForSeconds(delay);
            ShowCantBribeBubble();
        }

        private void ShowCantBribeBubble()
        {
            if (journeyForBribe != null)
            {
                string err = TextMarkup.Parse(game.TextFromInkAt(":fogg_route_cant_be_bribed"));
                // When the ink text is blank, nothing is shown and existing bubbles stay.
                if (!err.IsNullOrWhiteSpace())
                {
                    ClearFoggBubbles();
                    // Goes through the event, so this panel's own listener in Awake queues and
                    // shows it.
                    DynamicEvent.Raise("AddFoggSpeechBubbleToQueue", new Dictionary<string, object> {
                        { "string", err }
                    });

                }
            }
        }

        // bubble up the suggestion...
        private IEnumerator ShowBribeBubbleAfterDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            ShowBribeBubble();
        }

        private void ShowBribeBubble()
        {
            if (journeyForBribe != null)
            {
                var bubbleText = TextGen.NegotiateSuggestion();

                // Clearing first makes AddFoggBubble show this bubble at once rather than queue
                // it.
                ClearFoggBubbles();

                AddFoggBubble(new FoggBubbleItem(bubbleText, "Negotiate!"));

                bribeState = BribeState.BribeStateInitial;
            }
        }

        private void ShowBribeItemHelpBubble()
        {
            var bubbleText = TextGen.NegotiateItemAidTextForJourneyOnDay(journeyForBribe, (int) player.dayOfWeek);

            // When there is no item advice, the flow skips straight to the confirm step.
            if (bubbleText == String.Empty)
            {
                ShowBribeConfirmBubble();
            }
            else
            {
                ClearFoggBubbles();

                AddFoggBubble(new FoggBubbleItem(bubbleText, "Continue..."));

                bribeState = BribeState.BribeStateItems;
            }
            
        }

        private void ShowBribeConfirmBubble()
        {
            AddBribeConfirmBubbleToQueue();

            bribeState = BribeState.BribeStateConfirm;
        }

        private void AddBribeConfirmBubbleToQueue()
        {
            foggBubbleQueue.Clear();
            HideCurrentFoggBubble();

            // Reads the first choice's price as the bribe cost, so the list must hold at least one
            // choice.
            var bribeChoices = player.BribeChoicesForJourney(journeyForBribe);

            var costOfBribing = bribeChoices[0].price;
            var cost = gameData.journeyData.CostOfTicketForJourney(journeyForBribe);

            // Picks one of three refusals. With £10, a £8 ticket and a £5 bribe, 13 > 10, but
            // neither 8 nor 5 exceeds 10, so the third message is shown.
            if (costOfBribing + cost > player.money)
            {
                string text = string.Empty;
                if (cost > player.money)
                {
                    text = string.Format("We can't afford the ticket, let alone anything more!");
                }
                else if (costOfBribing > player.money)
                {
                    text = string.Format("They're asking for {0}: more than we can pay.", TextGen.Money.PriceInPounds(costOfBribing));
                }
                else
                {
                    text = string.Format("They're asking for {0}, which would leave us with too little to afford the ticket.", TextGen.Money.PriceInPounds(costOfBribing));
                }
                AddFoggBubble(new FoggBubbleItem(text));
                // Ends the negotiation so later steps do not reuse this journey.
                journeyForBribe = null;
            }
            else if (cost.pounds > 0)
            {
                ShowFoggBubbleWithBribes(bribeChoices[0].labelText, bribeChoices, (int) cost.pounds);
            }
            else
            {
                ShowFoggBubbleWithBribes(bribeChoices[0].labelText, bribeChoices);
            }
        }

        public void ClickBackground()
        {
            // Unlike ClearFoggBubbles, this keeps the queue and journeyForBribe.
            bribeState = BribeState.BribeStateNone;
            HideCurrentFoggBubble();
        }

        private void ClearBribeBubblesFromQueue()
        {
            foggBubbleQueue.Clear();
            bribeState = BribeState.BribeStateNone;

            journeyForBribe = null;
        }


        CanvasGroup foggPanelCanvasGroup;
        void Awake()
        {
            foggPanelCanvasGroup = GetComponent<CanvasGroup>();
			
            _addFoggSpeechBubbleToQueueHandler = DynamicEvent.AddListener("AddFoggSpeechBubbleToQueue", (object src, DynamicEvent.Args args) =>

                {
                    var data = args.data;
                    string text = (string)data["string"];
                    // AddFoggBubble already shows the item if nothing is up. The check below
                    // advances again only if still nothing is shown.
                    AddFoggBubble(new FoggBubbleItem(text));

                    if (!showingSpeechBubble)
                    {
                        AdvanceFoggBubbleQueue();
                    }
                }
            );
			
			_clickCityOnGlobeButtonHandler = DynamicEvent.AddListener("GlobeSelectedCity", (object src, DynamicEvent.Args args) =>
				{
					OnGlobeSelectedCity((ICityInfo) args.data["city"]);
				});

            _mouseDownHandler = DynamicEvent.AddListener(Game.UserInput.Constants.kEvent_UserAnyHeldMouse_Begin, (object src, DynamicEvent.Args args) =>
              {
                  // hovering is set by the bubble's pointer enter and exit handlers, so a press on
                  // the bubble itself keeps it.
                  if (showingSpeechBubble && ! currentSpeechBubbleView.hovering)
                  {
                      ClearFoggBubbles();
                  }
              });

            foggBubbleQueue = new List<FoggBubbleItem>();
        }

        void Start()
        {
            InitialiseFoggAlpha();
        }

        void Update()
        {
            // Each frame the step is foggFadeSpeed * deltaTime; at the default 2 and 60 fps that
            // is about 0.033 per frame.
            foggPanelCanvasGroup.alpha = Utils.Maths.MoveTowards(foggPanelCanvasGroup.alpha, targetFoggAlpha, foggFadeSpeed * Time.deltaTime);
        }

        static float targetFoggAlpha
        {
            get
            {
                // Zero when there is no player or the player is without Fogg; otherwise one.
                return GameData.Static.player != null ? GameData.Static.player.withoutFogg ? 0.0f : 1.0f : 0.0f;
            }
        }
        public void InitialiseFoggAlpha()
        {
            // Jumps straight to the target with no fade; called from Start and when the bottom nav
            // is shown or hidden.
            foggPanelCanvasGroup.alpha = targetFoggAlpha;
        }

        void OnDestroy()
        {
            DynamicEvent.RemoveListener("AddFoggSpeechBubbleToQueue", _addFoggSpeechBubbleToQueueHandler);
            DynamicEvent.RemoveListener(Game.UserInput.Constants.kEvent_UserAnyHeldMouse_Begin, _mouseDownHandler);
            DynamicEvent.RemoveListener("GlobeSelectedCity", _clickCityOnGlobeButtonHandler);
        }
    }
}
