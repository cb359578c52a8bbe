/*
 * Exposes the bottom navigation bar through IBottomNavView. It finds its fogg panel and its
 * Animator among its children by name. Each time it is shown or hidden, it snaps the fogg panel's
 * opacity before the base class reacts.
 */
using GameData;
using GameViews.Globe;
using UnityEngine;
using GameViews.BottomNav;

namespace GameViews.BottomNav
{
	/// <summary>
	/// Convenient lightweight wrapper to expose BottomNavView as an IBottomNavView.
	/// </summary>
	public class BottomNavView : ShowHideViewUsingAnimatorBase, IBottomNavView
	{
		GameObject bottomNavViewUIObj;

		#region IBottomNavView implementation
		IGameData gameData { get { return GameData.Static.gameData; } }

		Game.Player.IPlayer player { get { return gameData.player; } }

		public IFoggPanelView foggPanelView { get; set; }
		#endregion

		void Awake()
		{
			foggPanelView = GetComponentInChildren<IFoggPanelView>();
			// Both lookups rely on the hierarchy holding a "BottomNavViewCanvas" child with a
			// "BottomNavView" child beneath it.
			GameObject bottomNavViewCanvasObj = GameObjectExtensions.FindChildWithName(gameObject, "BottomNavViewCanvas");

            bottomNavViewUIObj = GameObjectExtensions.FindChildWithName(bottomNavViewCanvasObj, "BottomNavView");
            showHideAnimator = bottomNavViewUIObj.GetComponent<Animator>();
		}

        protected override void OnShownValueChanged()
        {
            // Sets the fogg alpha straight to its target, so the panel does not fade in after the
            // bar appears.
            foggPanelView.InitialiseFoggAlpha();
            base.OnShownValueChanged();
        }
    }
}
