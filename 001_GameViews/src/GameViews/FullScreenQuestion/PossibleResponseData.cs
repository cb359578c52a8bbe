/*
 * Read-only pair of a response label and its action, used to hand response buttons to and from the
 * question view.
 */
using System;

namespace GameViews.FullScreenQuestion
{
	public struct PossibleResponseData
	{
		private string _responseText;
		private Action _responseAction;

		public PossibleResponseData(string text, Action action)
		{
			_responseText = text;
			_responseAction = action;
		}

		public string responseText
		{
			get
			{
				return _responseText;
			}
		}

		public Action responseAction
		{
			get
			{
				return _responseAction;
			}
		}
	}
}
