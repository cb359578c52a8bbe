using System;

namespace GameViews
{
	/// <summary>
	/// A screen that shows and hides itself (as ShowHideViewBase does).
	/// </summary>
	public interface IShowHideView
	{
		bool isShown { get; set; }
		/// <summary>
		/// True unless fully hidden.
		/// </summary>
		bool isVisible { get; }
		void Show();
		void Hide();
		/// <summary>
		/// The action runs once the view is fully shown.
		/// </summary>
		void ShowAndThenDoAction(Action func);
		/// <summary>
		/// The action runs once the view is fully hidden.
		/// </summary>
		void HideAndThenDoAction(Action func);
	}
}
