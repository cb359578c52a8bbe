/*
 * A MonoBehaviour state machine that moves a view through Hidden, Showing, Shown and Hiding,
 * driven by the requested isShown flag and by the alpha that a subclass reports from
 * GetShownAlpha. Show and Hide only set isShown, and showing reactivates the GameObject so that
 * Update runs. Each frame, UpdateState is repeated until a pass makes no change, firing the begin
 * and end hooks and any queued one-shot actions when Shown or Hidden is reached. Once the view is
 * Hidden and updateWhenHidden is off, it deactivates its own GameObject, which stops further
 * Update calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameViews {
	public abstract class ShowHideViewBase : MonoBehaviour, IShowHideView {

		private ViewState _viewState;
		private bool _isShown;
		private bool _updateWhenHidden;
		
		public abstract float GetShownAlpha ();

		public bool isShown {
			get {
				return _isShown;
			}
			set {
				// Only a real change activates the object and calls OnShownValueChanged, so
				// calling Show twice in a row is a no-op.
				bool showHideStateChanged = _isShown != value;
				
				_isShown = value;
				
				if (showHideStateChanged) {
					if (value) {
						// Reactivates the GameObject so Update runs again and the state machine
						// can leave Hidden.
						updating = true;
					}
					OnShownValueChanged ();
				}
			}
		}
		
		public ViewState viewState {
			get {
				return _viewState;
			}
			private set {
				_viewState = value;
			}
		}
		
		public bool isVisible {
			get {
				return viewState != ViewState.Hidden;
			}
		}
		
		public bool isFullyVisible {
			get {
				return viewState == ViewState.Shown;
			}
		}
		
		public bool isFullyHidden {
			get {
				return viewState == ViewState.Hidden;
			}
		}
		
		protected virtual void OnShownValueChanged ()
		{
		}
		
		protected virtual void OnFullyShownBegin ()
		{
		}
		
		protected virtual void OnFullyShownEnd ()
		{
		}
		
		protected virtual void OnFullyHiddenBegin ()
		{
		}
		
		protected virtual void OnFullyHiddenEnd ()
		{
		}
		
		protected virtual void OnViewUpdate ()
		{
		}

		public void Show ()
		{
			isShown = true;
		}
		
		public void Hide ()
		{
			isShown = false;
		}

		private IList<Action> _onFullyShownActions = new List<Action>();
		private IList<Action> _onFullyHiddenActions = new List<Action>();

		public void ShowAndThenDoAction (Action func)
		{
			// The action runs once, the next time the state enters Shown; if the view is already
			// fully shown, it waits for a later hide and show.
			_onFullyShownActions.Add(func);
			Show();
		}
		
		public void HideAndThenDoAction (Action func)
		{
			_onFullyHiddenActions.Add(func);
			Hide();
		}
		
		protected bool updateWhenHidden {
			get {
				return _updateWhenHidden;
			}
			set {
				_updateWhenHidden = value;
				
				// Keeps the GameObject from being deactivated while Hidden, so Update keeps
				// running.
				if (value && updating == false) {
					updating = true;
				}
			}
		}
		
		private void Update ()
		{
			// Several transitions can happen in one frame, for example Hidden to Showing and then
			// straight to Shown if GetShownAlpha already reports 1.
			while (true) {
				bool see_another_state = UpdateState ();
				if (!see_another_state) {
					break;
				}
			}
			
			
			if (viewState != ViewState.Hidden) {
				OnViewUpdate ();
			}
		}
		
		private bool UpdateState ()
		{
			bool stateChanged = false;
			switch (viewState) {
			case ViewState.Hidden:
				if (isShown) {
					viewState = ViewState.Showing;
					stateChanged = true;
					
					OnFullyHiddenEnd ();
				} else {
					if (!updateWhenHidden) {
						// Deactivating stops Update, so only isShown becoming true or
						// updateWhenHidden being set can wake the view again.
						updating = false;
					}
				}
				break;
			case ViewState.Showing:
				if (isShown) {
					// This is an exact comparison, so the view stays in Showing until the subclass
					// reports exactly 1.
					if (GetShownAlpha () == 1f) {
						viewState = ViewState.Shown;
						stateChanged = true;
						
						OnFullyShownBegin ();
						
						CallFullyShownActions();
					}
				} else {
					viewState = ViewState.Hiding;
					stateChanged = true;
				}
				break;
			case ViewState.Shown:
				if (!isShown) {
					// OnFullyShownEnd fires before the state moves to Hiding.
					OnFullyShownEnd ();
					
					viewState = ViewState.Hiding;
					stateChanged = true;
				}
				break;
			case ViewState.Hiding:
				if (!isShown) {
					if (GetShownAlpha () == 0f) {
						viewState = ViewState.Hidden;
						stateChanged = true;
						
						OnFullyHiddenBegin ();
						
						CallFullyHiddenActions();
					}
				} else {
					viewState = ViewState.Showing;
					stateChanged = true;
				}
				break;
			}
			
			return stateChanged;
		}

		private void CallFullyShownActions () {
			IList<Action> actionsCopy = _onFullyShownActions.CopyShallow();
			// The queue is emptied before the actions run, so each queued action fires at most
			// once.
			_onFullyShownActions.Clear();
			foreach (Action action in actionsCopy)
				action();
		}

		private void CallFullyHiddenActions () {
			IList<Action> actionsCopy = _onFullyHiddenActions.CopyShallow();
			_onFullyHiddenActions.Clear();
			foreach (Action action in actionsCopy)
				action();
		}

		/// <summary>
		/// Whether updates run is simply the GameObject's own active flag.
		/// </summary>
		private bool updating {
			get {
				return gameObject.activeSelf;
			}
			set {
				gameObject.SetActive (value);
			}
		}
	}
}
