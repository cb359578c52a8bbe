/*
 * A clickable answer option. Its label text also renames the GameObject, and a click is passed to
 * the owning FullScreenQuestionView with this instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace GameViews.FullScreenQuestion
{
	public class PossibleResponse : MonoBehaviour
	{
		public Action responseAction;
		public FullScreenQuestionView owner;

		private Text _responseText;

		public string responseText
		{
			get
			{
				return _responseText.text;
			}
			set
			{
				_responseText.text = value;
				UpdateName();
			}
		}

		public void OnClicked()
		{
			Utils.Log("FullScreenQuestionView: " + responseText + " option selected");

			owner.DoResponseAction(this);
		}

		/// <summary>
		/// This caches the child's Text; reading or setting responseText before Awake would
		/// dereference null.
		/// </summary>
		void Awake()
		{
			_responseText = gameObject.FindChildWithName("Text").GetComponent<Text>();
		}

		void UpdateName()
		{
			// Empty text names the object "(Unnamed)_Response"; text "Yes" gives "Yes_Response".
			string r = responseText == string.Empty ? "(Unnamed)" : responseText;
			gameObject.name = r + "_Response";
		}
	}
}
