/*
 * Forwards a chevron click to the departure view's close handler, the same path as the close
 * button.
 */
using UnityEngine;

namespace GameViews.Departure.SubViews
{
	public class DoubleChevron : MonoBehaviour
	{
		public DepartureView departureView;

		public void OnClicked()
		{
			Utils.Log("Departure View Double Chevron Clicked!");
			departureView.OnCloseButtonClicked();
		}
	}
}
