/*
 * Info card view for a clue. Awake caches the ClueText label, and each refresh writes the clue's
 * text into it. When a source person is set, the text is shown in quotes followed by that name. A
 * click runs the base click handling first and then raises an InfoCardTappedClue event carrying
 * the clue.
 */
using UnityEngine;
using System.Collections.Generic;

using GameData;
using GameData.Clues;
using static Utils;
using Text = UnityEngine.UI.Text;

using UnityEngine.UI;

namespace GameViews.InfoCard
{
	public class ClueCardView: InfoCardView
	{		
		Text		_clueText;

		public new ClueInfoCard infoCard
		{
			get { return (ClueInfoCard)base.infoCard; }
			set { base.infoCard = value; }
		}

		private Game.IGame game
		{
			get { return GameData.Static.game; }
		}

		protected override void Awake ()
		{
			// Cache some stuff
			GameObject clueText = gameObject.FindChildWithName("ClueText");
			_clueText = clueText.GetComponent<Text>();
		}
		
		public override void OnClicked()
		{
			base.OnClicked ();
			DynamicEvent.Raise("InfoCardTappedClue", new Dictionary<string, object>{
				{ "clue", infoCard.clue },
			});
		}
		
		protected override void UpdateFromCurrentInfoCard()
		{
			Clue clue			= infoCard.clue;
			_clueText.text		= GetFullClueText(clue);
		}
		
		string GetFullClueText( GameData.Clues.Clue clue )
		{
			string text 				= clue.text;
			string sourcePerson			= clue.sourcePersonName;
			string displayText;
			
			// For example, text Go north with source name Guide becomes "Go north" - Guide; a null
			// source leaves the bare text, while an empty source name still adds the dash.
			if(sourcePerson != null)
				displayText = string.Format("\"{0}\" - {1}", text, sourcePerson);
			else
				displayText = text;
			
			return displayText;
		}
	}
}
