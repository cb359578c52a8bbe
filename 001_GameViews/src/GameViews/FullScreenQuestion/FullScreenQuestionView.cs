/*
 * Shows a modal question with a title, body text and one button per possible response.
 * ShowWithQuestion fills these in and shows the view, and showing pauses the game clock on its own
 * layer until the view is hidden. Response buttons are instantiated from a prefab under the
 * Contents object, and each calls back into DoResponseAction, which lets only the first response
 * of a showing run its action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.FullScreenQuestion
{
	public class FullScreenQuestionView : ShowHideViewUsingAnimatorBase, IFullScreenQuestionView
	{
		public PossibleResponse possibleResponsePrefab;

		bool _hasActionBeenPerformed;

		public void ShowWithQuestion(QuestionData question)
		{
			titleText = question.titleText;
			contentText = question.contentText;
			possibleResponses = question.possibleResponses;
			// Resetting the flag lets the new question accept one response again.
			_hasActionBeenPerformed = false;

			isShown = true;
		}

		/// <summary>
		/// Pausing and cancelling use one dedicated clock layer, so hiding removes only this view's
		/// pause.
		/// </summary>
		protected override void OnShownValueChanged()
		{
			base.OnShownValueChanged();

			if (isShown)
			{
				GameData.Static.clock.PauseTime(GameData.ClockLayer.FullScreenQuestionPause);
			}
			else
			{
				GameData.Static.clock.CancelTimeCommandForLayer(GameData.ClockLayer.FullScreenQuestionPause);
			}
		}

		public string titleText
		{
			get
			{
				return _titleText.text;
			}

			set
			{
				_titleText.text = value;
			}
		}

		public string contentText
		{
			get
			{
				return _contentText.text;
			}

			set
			{
				_contentText.text = value;
			}
		}

		/// <summary>
		/// The getter builds fresh data copies from the live buttons. The setter destroys the old
		/// buttons before creating new ones, and null leaves the view with no responses.
		/// </summary>
		public IList<PossibleResponseData> possibleResponses
		{
			get
			{
				var responses = new List<PossibleResponseData>();
				foreach (var response in _possibleResponses)
				{
					responses.Add(new PossibleResponseData(response.responseText, response.responseAction));
				}
				return responses;
			}

			set
			{
				ClearPossibleResponses();
				if (value != null)
				{
					foreach (var responseData in value)
					{
						AddPossibleResponse(responseData);
					}
				}
			}
		}

		#region Private Members

		IList<PossibleResponse> _possibleResponses = new List<PossibleResponse>();

		GameObject _contentsObj;
		Text _titleText;
		Text _contentText;

		/// <summary>
		/// Lookups by name need Canvas, FullScreenQuestionView, Contents, TitleText and
		/// ContentsText in the hierarchy.
		/// </summary>
		void Awake()
		{
			var canvas = gameObject.FindChildWithName("Canvas");
			var view = canvas.FindChildWithName("FullScreenQuestionView");
			showHideAnimator = view.GetComponent<Animator>();

			_contentsObj = view.FindChildWithName("Contents");
			_titleText = _contentsObj.FindChildWithName("TitleText").GetComponent<Text>();
			_contentText = _contentsObj.FindChildWithName("ContentsText").GetComponent<Text>();
		}

		void ClearPossibleResponses()
		{
			foreach (var possibleResponse in _possibleResponses)
			{
				Destroy(possibleResponse.gameObject);
			}

			_possibleResponses.Clear();
		}

		void AddPossibleResponse(PossibleResponseData responseData)
		{
			var possibleResponse = Instantiate(possibleResponsePrefab);
			possibleResponse.transform.SetParentKeepingLocalTransform(_contentsObj.transform);

			possibleResponse.owner = this;
			possibleResponse.responseText = responseData.responseText;
			possibleResponse.responseAction = responseData.responseAction;

			_possibleResponses.Add(possibleResponse);
		}

		/// <summary>
		/// Later clicks are only logged, so a quick second tap or another button cannot run a
		/// second action for the same question.
		/// </summary>
		internal void DoResponseAction(PossibleResponse response)
		{
			if (_hasActionBeenPerformed)
			{
				Utils.Log("FullScreenQuestionView: Ignoring (" + response.responseText + ") response click as a response action has already been performed.");
			}
			else
			{
				_hasActionBeenPerformed = true;
				response.responseAction();
			}
		}

		#endregion
	}
}
