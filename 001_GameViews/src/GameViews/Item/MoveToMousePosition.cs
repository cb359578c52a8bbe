/*
 * Moves this object to the market view's mouse position, in local coordinates, every frame.
 */
using UnityEngine;

namespace GameViews.Item
{
	public class MoveToMousePosition : MonoBehaviour
	{
		public Market.MarketAndLuggageView marketAndLuggageView;

		protected virtual void Update()
		{
			transform.localPosition = marketAndLuggageView.localWorldMousePosition;
		}
	}
}
