/*
 * Horizontal carousel of info cards. Assigning infoCards rebuilds one view per usable card from
 * the matching prefab, parents each under the Info Cards container and wires its click to scroll
 * to it. Scrolling moves the ScrollContents content through its PositionTween so the chosen card's
 * centre sits at the screen midpoint. Bookends are sized so the first and last cards can reach
 * that midpoint. When a drag ends it snaps to the card nearest the midpoint; after a rebuild or a
 * full hide it jumps straight to a preferred card.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using GameData;
using GameData.Journeys;
using Game;

using static Utils;
using Text = UnityEngine.UI.Text;

namespace GameViews.InfoCard 
{
	/// <summary>
	/// The view class for the info card view, this class handles all the animation, and all the info card actions to correct user interactions etc...
	/// can also create the InfoCardViews based on the infoCards data.
	/// </summary>
	public class InfoCardsView : ShowHideViewUsingAnimatorBase, IShowHideView, IInfoCardsView
	{
		/// <summary>
		/// One prefab per card kind; the clue prefab's LayoutElement width also serves as the card
		/// width for every kind when sizing bookends.
		/// </summary>
		public ClueCardView			clueCardPrefab;
		public EmbarkCardView 		embarkCardPrefab;
		public DepartureCardView	departureCardPrefab;
		public GhostCardView		ghostCardPrefab;
		
		/// <summary>
		/// Holds views only for cards that produced one, so an index here need not match the same
		/// index in infoCards.
		/// </summary>
		IList<InfoCardView> 	infoCardViews	= new List<InfoCardView>();
		/// <summary>
		/// Stored unclamped; the centreInfoCardIndex getter clamps it against both lists.
		/// </summary>
		int						_centreInfoCardIndex = 0;

		Canvas							canvas;
		HorizontalLayoutGroup			infoCardsLayoutGroup;
		PositionTween					positionTween;
		RectTransform					infoCardContainer;
		LayoutElement					leftBookend;
		LayoutElement					rightBookend;
		IList<InfoCard> 				_infoCards;
		Text							_titleText;
		
		
		public string title
		{
			get { return _titleText.text; }
			set	{ _titleText.text = value; }
		}
		
		public bool hasInfoCards
		{
			get
			{
				return infoCards != null && infoCards.Count > 0;
			}
		}
		
		public IList<InfoCard> infoCards
		{
			get { return _infoCards; }
			set
			{
				// Rebuilds only when null-ness changes or the sequences differ by element Equals,
				// so assigning fresh but equal cards keeps the existing views and scroll position.
				if( (_infoCards == null) != (value == null) || (_infoCards != null && !_infoCards.SequenceEqual(value)) )
				{
					_infoCards = value;
					UpdateView();
				}
				else
					_infoCards = value;	// Still need to set this even if comparison of old and new shows they are the same
			}
		}
		
		public int numInfoCardSubviews
		{
			get { return infoCardViews.Count; }
		}
		
		private float infoCardWidth
		{
			get { return clueCardPrefab.GetComponent<LayoutElement>().preferredWidth; }
		}
		
		public int centreInfoCardIndex
		{
			get
			{
				// Example: a stored 5 with 3 views and 4 cards gives 2. With no views the result
				// is -1, which is not a valid index.
				return Mathf.Min(_centreInfoCardIndex, infoCardViews.Count - 1, infoCards.Count - 1);
			}
			set { _centreInfoCardIndex = value; }
		}
		
		/// <summary>
		/// Once fully hidden, the carousel jumps without animation to the preferred card, so it is
		/// already in place the next time it is shown.
		/// </summary>
		protected override void OnFullyHiddenEnd ()
		{
			base.OnFullyHiddenEnd ();
			if(infoCardViews.Count > 0)
				TweenToCardView(GetBestTargetCard(), 0.0f);
		}

		// Use this for initialization
		private void Awake ()
		{
			// Cache some stuff
			GameObject infoCardCanvas = transform.gameObject.FindChildWithName("InfoCardCanvas");
			canvas = infoCardCanvas.GetComponent<Canvas>();
			GameObject infoCardView = infoCardCanvas.FindChildWithName("InfoCardView");
			GameObject scrollView = infoCardView.FindChildWithName("ScrollView");
			GameObject scrollContents = scrollView.FindChildWithName("ScrollContents");
			positionTween = scrollContents.GetComponent<PositionTween>();
			infoCardsLayoutGroup = scrollContents.GetComponent<HorizontalLayoutGroup>();
			showHideAnimator = infoCardView.GetComponent<Animator>();
			infoCardContainer = scrollContents.FindChildWithName("Info Cards").GetComponent<RectTransform>();
			leftBookend = scrollContents.FindChildWithName("Left Bookend").GetComponent<LayoutElement>();
			rightBookend = scrollContents.FindChildWithName("Right Bookend").GetComponent<LayoutElement>();
			GameObject titleText 		= infoCardView.FindChildWithName("TitleText");
			_titleText 	= titleText .GetComponent<Text>();
		}
		
		public void Drag()
		{
		}
		
		public void EndDrag()
		{
			TweenToCentermostCardView();
		}

		protected override void OnViewUpdate ()
		{
			RefreshBookends();
			base.OnViewUpdate ();
		}
		
		void RefreshBookends()
		{
			// Example: a 1000-wide canvas, 300-wide cards and 20 spacing give bookends of 500 -
			// (150 + 20) = 330.
			float screenWidth 	= canvas.transform.RectTransform ().rect.width;
			float spacing 		= infoCardsLayoutGroup.spacing;
			float bookendWidth	= ((screenWidth * 0.5f) - ((infoCardWidth * 0.5f) + spacing));
			
			// Apply to bookends
			leftBookend.preferredWidth = bookendWidth;
			rightBookend.preferredWidth = bookendWidth;
		}
		
		void TweenToCentermostCardView()
		{
			InfoCardView tweenTarget = GetCentermostCard();
			
			if(tweenTarget == null)
				return;
			
			TweenToCardView(tweenTarget);
		}
		
		/// <summary>
		/// Linear scan by distance from the screen midpoint; the strict comparison keeps the
		/// earliest card on ties.
		/// </summary>
		InfoCardView GetCentermostCard()
		{
			if(infoCardViews.Count == 0)
				return null;
			
			float screenWidth 		= canvas.transform.RectTransform ().rect.width;
			float screenMidpoint	= screenWidth * 0.5f;
			
			InfoCardView bestCenterCard = infoCardViews[0];
			float screenPosition 		= GetScreenPosition(infoCardViews[0]);
			float distanceFromCenter	= Mathf.Abs(screenMidpoint - screenPosition);
			float shortestDistance		= Mathf.Abs(screenMidpoint - screenPosition);
			
			foreach(InfoCardView infoCardView in infoCardViews)
			{
				screenPosition 		= GetScreenPosition(infoCardView);
				distanceFromCenter	= Mathf.Abs(screenMidpoint - screenPosition);

				if(distanceFromCenter < shortestDistance)
				{
					shortestDistance 	= distanceFromCenter;
					bestCenterCard 		= infoCardView;
				}
			}
			
			return bestCenterCard;
		}
		
		float GetScreenPosition(InfoCardView infoCardView)
		{
			// Adds the card's local x to the content's offset, then shifts by half the canvas
			// width, giving a position measured from the canvas's left edge that can be compared
			// with the midpoint.
			return (infoCardView.transform.localPosition.x + positionTween.content.transform.localPosition.x) + (canvas.transform.RectTransform ().rect.width * 0.5f);
		}
		
		void TweenToCardView(InfoCardView infoCardView, float time = 0.4f)
		{
			// Moving the content to minus the card's local x puts that card at the content's
			// origin; y is kept, so only horizontal scrolling occurs.
			Vector2 targetPosition 						= new Vector2(-infoCardView.GetComponent<RectTransform>().localPosition.x, positionTween.content.localPosition.y);
			
			TweenToPosition(targetPosition, time);
		}
		
		void TweenToPosition(Vector2 targetPosition, float time = 0.4f)
		{
			if (time == 0f) // Oh Lord, it's all so dirty
			{
				positionTween.tween.Stop();
				Vector2Tween tween = positionTween.tween;
				positionTween.content.localPosition = targetPosition;
				// This is filthy but it's like the OnFinished callback never gets hit with instant
				// tweens, so there's a bug where you can click a ClueCard, have it go instant, and
				// the thing never tweens (because the value is stale) but the _target position_ remains 
				// stale and so nothing ever happens on pressing the button. 
				tween.currentValue = targetPosition;
			}
			else
			{
				// Non-zero durations ease out from the content's current position to the target.
				positionTween.tween.Tween( positionTween.content.localPosition, targetPosition, time, AnimationCurveX.easeOut );
			}
		}
		
		void OnClickClueCard(InfoCardView infoCardView)
		{
			TweenToCardView(infoCardView);
		}

		/// <summary>
		/// Remembers the view count and the content position, then destroys and recreates every
		/// view. With the same count it restores the old position instantly. Otherwise, if any
		/// views exist, it waits one frame before jumping to the preferred card.
		/// </summary>
		void UpdateView ()
		{
			int lastNumSubviews = infoCardViews.Count;
			Vector2 currentPosition = positionTween.content.localPosition;

			ClearCardEntries();

			if(infoCards != null)
			{
				CreateInfoCardViews();
			}
			
			if (lastNumSubviews == infoCardViews.Count)
				TweenToPosition (currentPosition, 0); // Instant 0 duration tween should just stop any existing tween and put the stuff in the old place
			else if (!infoCardViews.IsNullOrEmpty())
				CoroutineHelper.DelayFrame(() =>  TweenToCardView(GetBestTargetCard(), 0.0f), 1);
		}
		
		void ClearCardEntries()
		{
			foreach(InfoCardView infoCardView in infoCardViews)
			{
				// Destroy takes effect at the end of the frame, so the object is deactivated first
				// to hide it at once.
				infoCardView.gameObject.SetActive(false);
				Destroy(infoCardView.gameObject);
			}
			infoCardViews.Clear();
		}
		
		/// <summary>
		/// Picks the first departure or embark card in list order, and either one beats a ghost
		/// card. A ghost card is chosen only if it sits at the clamped centre index and no
		/// departure or embark card exists. Failing both, it takes the middle view, so 4 views give
		/// index 2.
		/// </summary>
		InfoCardView GetBestTargetCard()
		{
			if (infoCardViews.IsNullOrEmpty())
				return null;
			
			InfoCardView cardToTweenTo = null;
			
			foreach(InfoCardView currCard in infoCardViews)
			{
				if(currCard is DepartureCardView)
				{
					cardToTweenTo = currCard;
					break;
				}

				if(currCard is EmbarkCardView)
				{
					cardToTweenTo = currCard;
					break;
				}
				
				// The clamped centre index is recomputed for each card and is used to index the
				// view list.
				if(currCard == infoCardViews[centreInfoCardIndex])
					if(currCard is GhostCardView)
					{
						cardToTweenTo = currCard;
					}
			}
			
			if(cardToTweenTo == null)
				cardToTweenTo = infoCardViews[Mathf.FloorToInt(infoCardViews.Count/2f)];
			
			return cardToTweenTo;
		}
		
		void CreateInfoCardViews()
		{
			foreach(InfoCard currCard in infoCards)
			{
				InfoCardView cardView = CreateInfoCardSubview(currCard);
				
				if(cardView != null)
				{
					// Every card's click is routed here, and the handler scrolls to that card
					// whatever its kind.
					cardView.OnClick += new InfoCardView.OnClickEvent(OnClickClueCard);
					// Parents the view under the container while keeping its local transform, so
					// the layout group can position it.
					cardView.transform.SetParentKeepingLocalTransform(infoCardContainer.transform);
					infoCardViews.Add(cardView);
				}
			}
		}
		
		/// <summary>
		/// Clue cards with null or empty text and departures without a journey get no view, and
		/// neither do any other card types; all of these return null and are skipped by the caller.
		/// </summary>
		InfoCardView CreateInfoCardSubview(InfoCard currCard)
		{
			// Sort out the type of card first
			ClueInfoCard clueInfoCard = currCard as ClueInfoCard;
			DepartureInfoCard departureInfoCard = currCard as DepartureInfoCard;
			GhostInfoCard ghostInfoCard = currCard as GhostInfoCard;
			
			if(clueInfoCard != null)
			{
				if(!string.IsNullOrEmpty(clueInfoCard.clue.text))
					return CreateClueCardSubview(clueInfoCard);
			}
			else if(departureInfoCard != null)
			{
				if(departureInfoCard.journey != null)
					return CreateDepartureCardSubview(departureInfoCard);
			}
			else if(ghostInfoCard != null)
			{
				return CreateGhostCardSubview(ghostInfoCard);
			}
			
			return null;
		}
		
		InfoCardView CreateClueCardSubview(ClueInfoCard clueCard)
		{
			ClueCardView clueCardView	= Object.Instantiate(clueCardPrefab);
			clueCardView.infoCard		= clueCard;
			
			return clueCardView;
		}
		
		InfoCardView CreateDepartureCardSubview(DepartureInfoCard departureCard)
		{
			// Journeys that can be embarked on now get the embark prefab; all others get the plain
			// departure prefab.
			if(departureCard.hasEmbarkButton)
			{
				EmbarkCardView embarkCardView 	= Object.Instantiate(embarkCardPrefab);
				embarkCardView.infoCard 		= departureCard;
				
				return embarkCardView;
			}
			
			DepartureCardView infoCardView 	= Object.Instantiate(departureCardPrefab);
			infoCardView.infoCard 			= departureCard;
			return infoCardView;
		}

		InfoCardView CreateGhostCardSubview(GhostInfoCard ghostCard)
		{
			GhostCardView ghostCardView	= Object.Instantiate(ghostCardPrefab);
			ghostCardView.infoCard		= ghostCard;
			
			return ghostCardView;
		}
	}
}
