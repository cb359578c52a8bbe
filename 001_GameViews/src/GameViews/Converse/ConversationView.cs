/*
 * Runs one conversation per showing: BeginConversation picks the speaker, reuses or creates that
 * speaker's ConversationHistory, builds the matching IConversation and places the character's
 * image, then Refresh fills the dialog texts and option buttons. Each option click runs its
 * conversation call through Continue, which refreshes afterwards, so the screen follows the
 * conversation's latest state. A request to talk with Fogg is a one-shot flag that the next
 * BeginConversation reads and clears. Histories last as long as the view, keyed by character name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Conversation;
using Game.Player;
using GameData.Characters;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Converse
{
	/// <summary>
	/// The conversation with the first character met on the journey today, or with Fogg: what each
	/// side last said, and the options to say next, goodbye last. Each character remembers what was talked
	/// through in earlier conversations; goodbye ends the conversation and hides the view.
	/// </summary>
	public class ConversationView : ShowHideViewUsingAnimatorBase, IConversationView
	{
		public ConverseOptionsView optionsView;
		public ConversationCharacter character;
		public Text characterNameText;
		public Text characterDialogText;
		public Text playerDialogText;

		IConversation _conversation;
		Dictionary<string, ConversationHistory> _histories = new Dictionary<string, ConversationHistory>();
		bool _withFogg;
		DynamicEventHelper _eventHelper = new DynamicEventHelper();

		void Awake()
		{
			showHideAnimator = GetComponent<Animator>();
			// The options view raises these events, and each one routes its choice through
			// Continue so the texts and buttons are rebuilt after it.
			optionsView.OnClickTopicStarterConversationOptionButton += topic => Continue(() => _conversation.ContinueWithTopic(topic));
			optionsView.OnClickLinkConversationOptionButton += link => Continue(() => _conversation.ContinueWithLink(link));
			optionsView.OnClickItemConversationOptionButton += item => Continue(() => _conversation.UseItemInConversation(item));
			// The conversation ends when the journey does.
			_eventHelper.AddListener("PlayerArrivedAtCity", (source, args) => Hide());
		}

		void OnDestroy()
		{
			// Drops the arrival listener that Awake added.
			_eventHelper.RemoveAllListeners();
		}

		public void ShowWithFogg()
		{
			// BeginConversation reads and clears this flag when Show makes the view shown.
			_withFogg = true;
			Show();
		}

		protected override void OnShownValueChanged()
		{
			base.OnShownValueChanged();
			if(isShown)
			{
				BeginConversation();
			}
		}

		void BeginConversation()
		{
			IPlayer player = GameData.Static.player;
			// Otherwise this is the first character in the active journey's data for today, where
			// the day index counts days since the journey began: on day 12 of a journey begun on
			// day 10, the index is 2.
			string characterName = _withFogg ? FoggConversation.kFogg : player.activeJourney.ConverseCharacterDataOnDay(player.dayNumber - player.activeJourney.startDayNumber).Keys.First();

			ConversationHistory history;
			if(!_histories.TryGetValue(characterName, out history))
			{
				history = new ConversationHistory();
				_histories[characterName] = history;
			}
			_conversation = _withFogg ? new FoggConversation(history) : (IConversation)new CharacterConversation(characterName, history);
			// Cleared so that a later plain Show talks to the journey's character again.
			_withFogg = false;

			characterNameText.text = characterName;
			var placement = Resources.Load<ConversationCharacterData>("Character Placements/" + characterName);
			if(placement != null)
			{
				character.SetImage(placement);
			}
			Refresh();
		}

		void Continue(Action choice)
		{
			choice();
			Refresh();
		}

		void Refresh()
		{
			playerDialogText.text = _conversation.playerDialog;
			characterDialogText.text = _conversation.characterDialog;
			// Options are cleared before the done check, so a finished conversation hides with no
			// buttons left.
			optionsView.ClearOptions();
			optionsView.conversationDone = _conversation.conversationIsDone;
			if(_conversation.conversationIsDone)
			{
				Hide();
				return;
			}

			optionsView.SetSubheading(_conversation.subHeading);
			foreach(ConversationTopic topic in _conversation.topicsForUI)
			{
				optionsView.AddTopicStarter(topic);
			}
			foreach(ConverseLink link in _conversation.linksForUI)
			{
				optionsView.AddLink(link);
			}
			foreach(var item in _conversation.itemButtonsForUI)
			{
				optionsView.AddItemButton(item);
			}
			optionsView.AddTopicStarter(ConversationTopic.GoodbyeTopicWithText(_conversation.goodbyeForUI));
		}
	}
}
