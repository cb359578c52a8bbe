/*
 * A Unity UI layout group that flows AnimatableRect children from left to right like words in a
 * paragraph, wrapping to a new line when a word would pass the rect's width, and reports the total
 * height as its min and preferred height. The layout system measures through
 * CalculateLayoutInputVertical, without moving anything, and positions through SetLayoutVertical.
 * Both go through PerformLayout, which caches its result by width, indent and screen size.
 * AnimateToIndent changes the first line's indent and animates the words to their new places, and
 * the child list is rebuilt lazily after the children change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SentenceLayoutController : MonoBehaviour, ILayoutGroup {

	public float indent = 0;
	[HideInInspector]
	public float trailingLineWidth {
		get; protected set;
	}
	public float spaceWidth = 10;
	public float lineSpacing = 1.1f;
	[HideInInspector]
	public float lineHeight {
		get; protected set;
	}
	public bool startsNewParagraph = true;
	public bool pixelEdgeAlignment = false;

	[HideInInspector]
	public bool confirmed = false;

	private bool _animatablesDirty = true;
	private List<AnimatableRect> _animatableChildren;

	private float _measuredHeight = 0f;

	private float _lastLayoutHeight = 0f;
	private float _lastLayoutWidth = 0f;
	private float _lastLayoutIndent = 0f;
	private bool _lastLayoutPositionedWords = false;
	private Vector2 _cachedScreenSize;

	public void SetLayoutHorizontal () {
	}
	
	public void SetLayoutVertical () {
		PerformLayout (true, 0);
	}
	
	protected float PerformLayout (bool positionWords, float animationDuration) {
		Vector2 screenSize = new Vector2 (Screen.width, Screen.height);
		
		var width = rectTransform.rect.size.x;

		// The cached height is reused unless this call positions words and the last one did not.
		if (width == _lastLayoutWidth && indent == _lastLayoutIndent && screenSize == _cachedScreenSize)
			if ( !(positionWords && !_lastLayoutPositionedWords) )
				return _lastLayoutHeight;

		UpdateAnimatablesIfNecessary ();

		var x = indent;
		var y = 0f;

		foreach (AnimatableRect word in _animatableChildren) { // we use foreach here because using an index and doing [index] directly calls property get every time, which is relatively slow
			{
				var wordRect = word.rectTransform;
				var childWidth = LayoutUtility.GetPreferredWidth (wordRect);
				var childHeight = LayoutUtility.GetPreferredHeight (wordRect);
				
				if (lineHeight == 0) {
					// Set from the first measured word while still 0; a height of 40 with spacing
					// 1.1 gives 44.
					lineHeight = childHeight * lineSpacing;
				}
				
				// With width 300, indent 20 and space 10, a 120-wide word ends at 150, and a
				// following 160-wide word would reach 320, so it wraps to x 0 and the line ends at
				// 170.
				var newX = x + spaceWidth + childWidth;
				if (newX > width) {
					x = 0;
					y -= lineHeight;
					newX = childWidth + spaceWidth;
				}
				
				// Words that are already animating are skipped and keep their current target.
				if (positionWords && !word.animating) {
					word.Animate (animationDuration, () => {
						wordRect.anchoredPosition = new Vector2 (x, y);
						if (pixelEdgeAlignment) {
							var pos = wordRect.position;
							pos.x = Mathf.Round (pos.x);
							pos.y = Mathf.Round (pos.y);
							wordRect.position = pos;
						}
						wordRect.sizeDelta = new Vector2 (childWidth, childHeight);
					}
					);
				}

				x = newX;
			}
		}
		
		// Includes the trailing space after the last word.
		trailingLineWidth = x;
		
		// y is minus (lines - 1) × lineHeight, so this is lines × lineHeight; for example, 3 lines
		// of 44 give y = -88 and a height of 132.
		_lastLayoutHeight = -(y - lineHeight);
		
		_lastLayoutWidth = width;
		_lastLayoutIndent = indent;
		_lastLayoutPositionedWords = positionWords;
		_cachedScreenSize = screenSize;
		
		return _lastLayoutHeight;
	}
	
	public float AnimateToIndent (float newIndent, float duration) {
		if (indent != newIndent) {
			indent = newIndent;
			
			PerformLayout (true, duration);
		}
		
		// Before any layout has produced a height, it falls back to the rect's minimum height from
		// LayoutUtility.
		if (_lastLayoutHeight > 0) {
			return _lastLayoutHeight;
		} else {
			return LayoutUtility.GetMinHeight (rectTransform);
		}
	}

	protected RectTransform rectTransform => transform as RectTransform;




	/// <summary>
	/// This is the height measured in the last CalculateLayoutInputVertical call.
	/// </summary>
	public float minHeight => _measuredHeight;

	public float minWidth => 50;

	public float preferredHeight => minHeight;

	public float preferredWidth => -1;

	public float flexibleHeight => 0;

	public float flexibleWidth => 0;

	public int layoutPriority => 1;

	public void CalculateLayoutInputHorizontal () {
	}
	
	public void CalculateLayoutInputVertical () {
		_measuredHeight = PerformLayout (false, 0);
	}
	
	public void OnTransformChildrenChanged () {
		_animatablesDirty = true;
		
		ResetCachedLayout ();
	}
	
	private void UpdateAnimatablesIfNecessary () {
		if (_animatablesDirty) {
			if (_animatableChildren == null) {
				_animatableChildren = new List<AnimatableRect> ();
			} else {
				_animatableChildren.Clear ();
			}
			
			// Only direct children with an AnimatableRect take part; other children are neither
			// counted nor positioned.
			foreach (RectTransform childRect in rectTransform) {
				AnimatableRect animatableChild = childRect.GetComponent<AnimatableRect> ();
				if (animatableChild != null) {
					_animatableChildren.Add (animatableChild);
				}
			}
			
			_animatablesDirty = false;
		}
	}
	
	public void ResetCachedLayout () {
		// Zeroing the cache forces a new layout, except when the width and indent really are 0 and
		// the screen size has not changed.
		_lastLayoutHeight = 0;
		_lastLayoutWidth = 0;
		_lastLayoutIndent = 0;
		_lastLayoutPositionedWords = false;
	}
}
