/*
 * Supplies the shown alpha for the base state machine from the current state on layer 0 of an
 * Animator. The Hidden state reads as 0 and Shown as 1, a Show state or a registered extra show
 * state reads as its clamped progress, and any other state reads as reversed progress. Changing
 * isShown sets the Animator's "Show" bool, and the base class then waits for the animator to reach
 * the Shown or Hidden state. Subclasses must assign showHideAnimator before the first Show or
 * Hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameViews {
	public abstract class ShowHideViewUsingAnimatorBase : ShowHideViewBase {

		protected static readonly int kAnimatorShowParameterNameHash = Animator.StringToHash ("Show");
		protected static readonly int kAnimatorHiddenStateNameHash = Animator.StringToHash ("Hidden");
		protected static readonly int kAnimatorShownStateNameHash = Animator.StringToHash ("Shown");
		protected static readonly int kAnimatorShowStateNameHash = Animator.StringToHash ("Show");
		protected static readonly int kAnimatorHideStateNameHash = Animator.StringToHash ("Hide");

		private Animator _showHideAnimator;

		private ICollection<int> _extraShowStateNameHashes;
		private ICollection<int> _extraHideStateNameHashes;

		public override float GetShownAlpha () {
			// An inactive or disabled animator counts as fully hidden, so a Hiding view can still
			// finish and reach Hidden.
			if (showHideAnimator.isActiveAndEnabled) {
				AnimatorStateInfo stateInfo = showHideAnimator.GetCurrentAnimatorStateInfo (0);
				int stateNameHash = stateInfo.shortNameHash;
				float stateProgress = stateInfo.normalizedTime;

				if (stateNameHash == kAnimatorHiddenStateNameHash) {
					return 0f;
				} else if (stateNameHash == kAnimatorShownStateNameHash) {
					return 1f;
				} else if (IsShowNameHash (stateNameHash)) {
					// normalizedTime can run past 1 once a clip ends or loops, so the value is
					// clamped; 0.4 of the way through Show gives 0.4.
					return Mathf.Clamp01 (stateProgress);
				} else {
					// Hide states and any state that is not recognised land here; 0.25 of the way
					// through gives 0.75.
					return Mathf.Clamp01 (1f - stateProgress);
				}
			} else {
				return 0f;
			}
		}

		public float speed {
			get {
				return showHideAnimator.speed;
			}
			set {
				showHideAnimator.speed = value;
			}
		}
		
		protected Animator showHideAnimator {
			get {
				return _showHideAnimator;
			}
			set {
				_showHideAnimator = value;
			}
		}
		
		protected override void OnShownValueChanged () {
			// Uses the field directly, so the animator must already be assigned when isShown first
			// changes.
			_showHideAnimator.SetBool (kAnimatorShowParameterNameHash, isShown);
		}
		
		/// <summary>
		/// The set is created on first use, and adding the same hash twice has no effect.
		/// </summary>
		protected void AddShowStateNameHash (int stateNameHash) {
			if (_extraShowStateNameHashes == null)
				_extraShowStateNameHashes = new HashSet<int> ();
			_extraShowStateNameHashes.Add (stateNameHash);
		}
		
		protected void AddHideStateNameHash (int stateNameHash) {
			if (_extraHideStateNameHashes == null)
				_extraHideStateNameHashes = new HashSet<int> ();
			_extraHideStateNameHashes.Add (stateNameHash);
		}
		
		private bool IsShowNameHash (int nameHash) {
			if (nameHash == kAnimatorShowStateNameHash)
				return true;
			if (_extraShowStateNameHashes != null)
				return _extraShowStateNameHashes.Contains (nameHash);
			return false;
		}
		
		private bool IsHideNameHash (int nameHash) {
			if (nameHash == kAnimatorHideStateNameHash)
				return true;
			if (_extraHideStateNameHashes != null)
				return _extraHideStateNameHashes.Contains (nameHash);
			return false;
		}
	}
}
