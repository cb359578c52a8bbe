/*
 * Runs the credits screen. After the view is fully shown, a timer starts auto-scrolling and the
 * close button fades in. Holding the left mouse button stops auto-scroll, and releasing it
 * restarts the timer with the longer post-interaction delay. When fully hidden, the view rewinds
 * to the top, resets the close button and restarts the game's music. Timers and tweens use
 * unscaled time, so Time.timeScale does not affect them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Credits
{
	public class CreditsView : ShowHideViewUsingAnimatorBase, ICreditsView
	{
		public float autoScrollStartTime = 1f;
		public float autoScrollAfterInteractionStartTime = 1.5f;
		/// <summary>
		/// One timer serves both delays: the first start after showing and the restart after the
		/// user lets go.
		/// </summary>
		Timer autoScrollStartTimer;
		
		public LayoutAutoScroll autoScroll;
		public ScrollRect scrollRect;

		public FloatTween closeButtonOpacityTween;
		public CanvasGroup closeButtonCanvasGroup;
		
		static Game.IGame game
		{
			get
			{
				return GameData.Static.game;
			}
		}
		
		void Awake()
		{
			GameObject canvas = gameObject.FindChildWithName("Canvas");
			GameObject creditsView = canvas.FindChildWithName("CreditsView");
			// The Animator on the CreditsView object under the Canvas child becomes the base
			// class's showHideAnimator.
			showHideAnimator = creditsView.GetComponent<Animator>();
		}
		
		public void ClickCloseButton()
		{		
			Utils.Log("CreditsView: Close button clicked.");
			isShown = false;

			// Only the click sound needs a game; closing happens without one.
			if(GameData.Static.game != null)
			{
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
			}
		}

		void Start()
		{
			autoScrollStartTimer = new Timer();
			autoScrollStartTimer.OnComplete += HandleOnCompleteAutoScrollStartTimer;

			closeButtonOpacityTween = new FloatTween(0);
		}
		
		protected override void OnViewUpdate()
		{
			autoScrollStartTimer.Loop(Time.unscaledDeltaTime);
			
			// Any held left button counts as interaction, wherever the pointer is, and stops
			// auto-scroll on every frame it is held.
			if(Input.GetMouseButton(0))
			{
				UserMovedScrollRect();
			}
			else
			{
				if(!autoScroll.scrollingY)
				{
					// The timer restarts only when it is not already playing, so the countdown is
					// not reset on every frame after release.
					if(autoScrollStartTimer.timerState != TimerState.Playing)
					{
						autoScrollStartTimer.Set(autoScrollAfterInteractionStartTime, 1);
						autoScrollStartTimer.Start();
					}
				}
			}
			
			closeButtonOpacityTween.Loop(Time.unscaledDeltaTime);
			closeButtonCanvasGroup.alpha = closeButtonOpacityTween.currentValue;
			// The button only takes clicks once it has faded past 25% opacity.
			closeButtonCanvasGroup.GetComponent<Button>().interactable = closeButtonCanvasGroup.alpha > 0.25f ? true : false;

			base.OnViewUpdate();
		}

		void HandleOnCompleteAutoScrollStartTimer()
		{
			autoScroll.scrollingY = true;
		}
		
		void UserMovedScrollRect()
		{
			if(autoScrollStartTimer.timerState == TimerState.Playing)
			{
				autoScrollStartTimer.Stop();
			}
			
			autoScroll.scrollingY = false;
		}

		protected override void OnFullyHiddenBegin()
		{
			closeButtonOpacityTween.Stop();
			closeButtonOpacityTween.currentValue = 0;
			
			base.OnFullyHiddenBegin();
		}
		
		protected override void OnFullyHiddenEnd()
		{
			autoScroll.scrollingY = false;
			// A normalized y of 1 is the top of the content, so the next showing starts from the
			// beginning.
			scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, 1);
			
			game.gameAudio.musicController.StopMusic();
			game.gameAudio.musicController.StartMusic();
			
			base.OnFullyHiddenEnd();
		}
		
		protected override void OnFullyShownBegin()
		{
			// A delay of zero starts scrolling at once instead of running a zero-length timer.
			if(autoScrollStartTime == 0)
			{
				HandleOnCompleteAutoScrollStartTimer();
			}
			else
			{
				autoScrollStartTimer.Set(autoScrollStartTime, 1);
				autoScrollStartTimer.Start();
			}
			
			// Fades the close button to full opacity over one second.
			closeButtonOpacityTween.Tween(1, 1);
			
			base.OnFullyShownBegin();
		}
		
		float IShowHideViewUsingAnimatorBase.speed
		{
			get
			{
				return speed;
			}
			
			set
			{
				speed = value;
			}
		}
	}
}
