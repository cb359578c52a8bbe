/*
 * Generic departure-view button row. Its label and enabled state map onto a child Text named
 * ButtonText and the Button component, and a click runs whatever action the view assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Departure.SubViews
{
	public class ExtraButton : MonoBehaviour
	{
		public Action onClickedAction;

		public string text
		{
			get
			{
				return _text.text;
			}
			set
			{
				_text.text = value;
			}
		}

		public bool buttonEnabled
		{
			get
			{
				return _button.interactable;
			}
			set
			{
				_button.interactable = value;
			}
		}

		Text _text;
		Button _button;

		public void Awake()
		{
			var textObj = gameObject.FindChildWithName("ButtonText");
			_text = textObj.GetComponent<Text>();

			_button = GetComponent<Button>();
		}

		public void OnClicked()
		{
			Utils.Log("DepartureView \"" + text + "\" button clicked!");
			// onClickedAction has to be set before any click; the view assigns it right after
			// instantiation.
			onClickedAction.Invoke();
		}

	}
}
