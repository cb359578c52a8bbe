/*
 * Forwards a go-button click to the owning departure view, which then spends the fare and starts
 * the journey.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Departure.SubViews
{
	public class GoButton : MonoBehaviour
	{
		public DepartureView departureView;

		public void OnClicked()
		{
			Utils.Log("Departure View Go Button Clicked!");
			departureView.OnGoButtonClicked();
		}
	}
}
