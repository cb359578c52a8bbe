/*
 * Builds and runs the numbered list of choices shown during a conversation. Item, topic-starter
 * and link buttons are instantiated from prefabs into optionsContainer and kept in options in the
 * order added. A mouse click, or pressing number key N for the Nth option, goes through
 * HandleOnClickButton to one of three typed events and then fades the info text out. The info text
 * opacity is a tween that Update advances every frame. ClearOptions unsubscribes and destroys
 * every button, so a fresh set can be added afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GameResources.Items;
using Game.Conversation;

namespace GameViews.Converse
{
	public class ConverseOptionsView : MonoBehaviour
	{
		public ConversationView conversationView;
		public ItemConversationOptionButton itemConversationOptionButtonPrefab;
		public TopicStarterConversationOptionButton topicStarterConversationOptionButtonPrefab;
		public LinkConversationOptionButton linkConversationOptionButtonPrefab;
		
		public Text optionsHeader;
		public Text infoText;
		/// <summary>
		/// Opacity units per second: a full fade from 0 to 1 takes 1 / 2.5 = 0.4 seconds.
		/// </summary>
		float infoTextFadeSpeed = 2.5f;
		
		FloatTween infoTextOpacityTween;

		public RectTransform optionsContainer;
		/// <summary>
		/// Buttons in the order added; index i answers to number key i + 1. Created in Awake, so
		/// buttons cannot be added before it runs.
		/// </summary>
		List<ConversationOptionButton> options;
		
		public bool _conversationDone = false;
		public bool conversationDone
		{
			get
			{
				return _conversationDone;
			}
			
			// Setting false leaves the header text as it is; only true blanks it.
			set
			{
				_conversationDone = value;
				
				// no options to imply conversation has ended, so it's safe to hide the heading
				if(_conversationDone)
				{
					optionsHeader.text = "";
				}
			}
		}

		void Awake()
		{
			options = new List<ConversationOptionButton>();
			infoTextOpacityTween = new FloatTween(0);
		}

		void Update()
		{
			int numberPressed = InputX.GetNumberKey();
			// The key is shifted to a zero-based index, and any value without a matching option is
			// ignored, so pressing 4 with three options does nothing.
			if(options.IsIndexValid(numberPressed - 1))
			{
				options[numberPressed - 1].Click();
			}
			
			// The tween advances here and its value is copied into the text alpha, so SetInfoText
			// only has to set a target and duration.
			infoTextOpacityTween.Loop();
			infoText.color = infoText.color.SetAlpha(infoTextOpacityTween.currentValue);
		}
		
		public void SetInfoText(string text)
		{
			if(text.IsNullOrEmpty())
			{
				// Duration scales with the remaining distance so fades keep one speed: from
				// opacity 0.5 the fade-out takes 0.5 / 2.5 = 0.2 seconds.
				infoTextOpacityTween.Tween(0, infoTextOpacityTween.currentValue / infoTextFadeSpeed);
			}
			else
			{
				// From opacity 0.2 the fade-in takes (1 - 0.2) / 2.5 = 0.32 seconds. The new text
				// replaces the old at once; on fade-out the old text stays until it is invisible.
				infoTextOpacityTween.Tween(1, (1f - infoTextOpacityTween.currentValue) / infoTextFadeSpeed);
				infoText.text = text;
			}
		}
		
		public void AddItemButton(IItem item)
		{
			ItemConversationOptionButton itemButton = GameObject.Instantiate(itemConversationOptionButtonPrefab);
			itemButton.optionsView = this;
			itemButton.item = item;
			itemButton.OnClick += HandleOnClickButton;
			// Passing false keeps the prefab's local transform under the container instead of
			// preserving its world position.
			itemButton.transform.SetParent(optionsContainer, false);
			options.Add(itemButton);
		}
		
		public void AddTopicStarter(ConversationTopic conversationTopic)
		{
			TopicStarterConversationOptionButton topicStarterButton = GameObject.Instantiate(topicStarterConversationOptionButtonPrefab);
			topicStarterButton.optionsView = this;
			topicStarterButton.conversationTopic = conversationTopic;
			topicStarterButton.OnClick += HandleOnClickButton;
			topicStarterButton.transform.SetParent(optionsContainer, false);
			options.Add(topicStarterButton);
		}
		
		public void AddLink(ConverseLink link)
		{
			LinkConversationOptionButton linkButton = GameObject.Instantiate(linkConversationOptionButtonPrefab);
			linkButton.optionsView = this;
			linkButton.link = link;
			linkButton.OnClick += HandleOnClickButton;
			linkButton.transform.SetParent(optionsContainer, false);
			options.Add(linkButton);
		}
		
		void HandleOnClickButton(ConversationOptionButton option)
		{
			// Dispatches by concrete button type; a button of any other subclass raises no event.
			if(option is ItemConversationOptionButton)
			{
				HandleOnClickItemButton((ItemConversationOptionButton)option);
			}
			else if(option is TopicStarterConversationOptionButton)
			{
				HandleOnClickTopicStarterButton((TopicStarterConversationOptionButton)option);
			}
			else if(option is LinkConversationOptionButton)
			{
				HandleOnClickLinkButton((LinkConversationOptionButton)option);
			}
		}

		public delegate void OnClickItemConversationOptionButtonEvent(IItem item);
		public event OnClickItemConversationOptionButtonEvent OnClickItemConversationOptionButton;
		void HandleOnClickItemButton(ItemConversationOptionButton option)
		{
			if(OnClickItemConversationOptionButton != null)
			{
				OnClickItemConversationOptionButton(option.item);
			}

			// Runs whether or not anyone listens, so the info text fades out after every item
			// choice.
			SetInfoText("");
		}
		
		public delegate void OnClickTopicStarterConversationOptionButtonEvent(ConversationTopic topicStarter);
		public event OnClickTopicStarterConversationOptionButtonEvent OnClickTopicStarterConversationOptionButton;
		void HandleOnClickTopicStarterButton(TopicStarterConversationOptionButton option)
		{
			if(OnClickTopicStarterConversationOptionButton != null)
			{
				OnClickTopicStarterConversationOptionButton(option.conversationTopic);
			}
			
			SetInfoText("");
		}

		public delegate void OnClickLinkConversationOptionButtonEvent(ConverseLink linkChosen);
		public event OnClickLinkConversationOptionButtonEvent OnClickLinkConversationOptionButton;
		void HandleOnClickLinkButton(LinkConversationOptionButton option)
		{
			if(OnClickLinkConversationOptionButton != null)
			{
				OnClickLinkConversationOptionButton(option.link);
			}
			
			SetInfoText("");
		}
		
		public void ClearOptions()
		{
			foreach(ConversationOptionButton option in options)
			{
				// Each handler is removed before its GameObject is destroyed. The list is emptied
				// only after the loop, because changing it during foreach would throw.
				option.OnClick -= HandleOnClickButton;
				GameObject.Destroy(option.gameObject);
			}
			
			options.Clear();
		}
		
		public void DisableOptions()
		{
			foreach(ConversationOptionButton option in options)
			{
				// Disabled buttons stay in the list, so number keys still reach their Click
				// method.
				option.SetEnabled(false);
			}
		}
		
		public void SetSubheading(string subheading)
		{
			// After conversationDone is set true the header stays empty and later subheadings are
			// dropped.
			if(conversationDone)
			{
				return;
			}
			
			optionsHeader.text = subheading;
		}
	}
}
