/*
 * A Selectable that reports pointer presses and releases through its OnHold and OnRelease events,
 * passing itself so one handler can serve several buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GameViews
{
	public class ButtonBase:Selectable
	{
		protected RectTransform rectTransform;
		public Button button;

		#region events

		public delegate void OnHoldEvent(ButtonBase button);
		public event OnHoldEvent OnHold;

		public delegate void OnReleaseEvent(ButtonBase button);
		public event OnReleaseEvent OnRelease;
		#endregion
		#region constructor
		#endregion

		protected override void Awake()
		{
			this.rectTransform = GetComponent <RectTransform>();
			base.Awake();
		}

		/// <summary>
		/// Does not call base.OnPointerDown, so only the OnHold event runs here.
		/// </summary>
		public override void OnPointerDown(PointerEventData eventData)
		{
			if(OnHold != null) OnHold(this);
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			if(OnRelease != null) OnRelease(this);
		}
	}
}
