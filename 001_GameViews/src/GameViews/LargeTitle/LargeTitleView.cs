using GameViews.Story;
using UnityEngine;

namespace GameViews.LargeTitle
{
	/// <summary>
	/// A title shown large across the screen, such as the chapter title: it fades in, stays for
	/// showDuration seconds, then the view hides.
	/// </summary>
	public class LargeTitleView : ShowHideViewUsingAnimatorBase, ILargeTitleView
	{
		public StoryHeadingElement title;
		public float showDuration = 3f;

		private float _hideTime;

		public void ShowTitle(string text)
		{
			title.textComponent.text = text;
			title.fadeStartTime = 0f;
			_hideTime = Time.time + showDuration;
			Show();
		}

		private void Awake()
		{
			showHideAnimator = GetComponent<Animator>();
		}

		protected override void OnViewUpdate()
		{
			if (isShown && Time.time >= _hideTime)
			{
				Hide();
			}
		}
	}
}
