/*
 * Displays one Fogg speech bubble: its text, optional plain or bribe buttons spawned under
 * extraContents, and an optional extra-funds line. Clicking the bubble body raises
 * OnClickSpeechBubble only when it has no buttons. Button clicks play a sound and are passed on
 * through OnClickButton. Hover state is tracked for FoggPanelView's mouse-press check. Once the
 * hide animation completes, the bubble destroys its own GameObject, so each view is shown only
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.BottomNav
{
    public class FoggSpeechBubbleView : ShowHideViewUsingAnimatorBase
    {
        public FoggSpeechBubbleButtonView buttonPrefab;
        public FoggSpeechBubbleBribeButtonView bribeButtonPrefab;
        public Transform extraContents;
        public Text additionalFundsText;

        public bool hovering = false;

        protected List<FoggSpeechBubbleButtonView> buttons;
        
        private Button button;
        public ColorBlock marketViewOpenColors;

        protected Text speechText { get; set; }

        public bool hasButtons
        {
            get
            {
                return !buttons.IsNullOrEmpty();
            }
        }

        public void OnClick()
        {
            // A bubble with buttons can only be answered through them, not dismissed by clicking
            // its body.
            if (hasButtons) return;

            if (GameData.Static.game != null)
            {
                //play click sound
                GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
            }

            if (OnClickSpeechBubble != null)
            {
                OnClickSpeechBubble(this);
            }
        }

        public void OnEnter()
        {
            hovering = true;
        }

        public void OnExit()
        {
            hovering = false;
        }

        private void HandleOnClickButton(FoggSpeechBubbleButtonView buttonView)
        {
            if (GameData.Static.game != null)
            {
                // play click sound
                GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
            }
            
            if (OnClickButton != null)
            {
                OnClickButton(buttonView);
            }
        }

        public void SetData(FoggBubbleItem data)
        {
            speechText.text = data.text;

            // With no button texts it returns before touching the Button, so a plain bubble stays
            // clickable.
            if (data.buttonTexts.IsNullOrEmpty()) return;
            
            foreach (var text in data.buttonTexts)
            {
                AddButton(text);    
            }
            
            // Disabling the body's Button makes the bubble react only to its child buttons.
            GetComponent<Button>().interactable = !hasButtons;

        }

        void Awake()
        {
            buttons = new List<FoggSpeechBubbleButtonView>();
            
            showHideAnimator = GetComponent<Animator>();

            //データテキストを取得
            speechText = GetComponentInChildren<Text>();

            button = GetComponent<Button>();

            // While the market view is open, the body button uses a separate colour block.
            if (Static.gameViews.marketAndLuggageView.isShown)
            {
                button.colors = marketViewOpenColors;
            }
        }

        public void AddButton(string text)
        {
            var buttonView = Instantiate(buttonPrefab);
            buttonView.transform.SetParent(extraContents, false);

            buttonView.SetText(text);
            buttonView.OnClick += HandleOnClickButton;

            buttons.Add(buttonView);

            OnChangeNumberOfBribeButtons();
        }

        public void AddBribeButton(Game.BribeChoice bribe)
        {
			var buttonView = Instantiate(bribeButtonPrefab);
            buttonView.transform.SetParent(extraContents, false);

			// Numbers bribe buttons by position among all buttons: the first added gets 1 and the
			// second gets 2.
			buttonView.SetBribe(bribe, buttons.Count+1);
            buttonView.OnClick += HandleOnClickButton;

            buttons.Add(buttonView);

            OnChangeNumberOfBribeButtons();


            this.GetComponent<Button>().interactable = !hasButtons;

        }

        public void ShowAdditionalFundsText(int additionalFundsRequired)
        {
            additionalFundsText.gameObject.SetActive(true);
            additionalFundsText.text = string.Format("The ticket will require a further £{0}.", additionalFundsRequired);
        }

        void OnChangeNumberOfBribeButtons()
        {
            // Hides the container when there are no buttons and shows it once one exists.
            if (extraContents.gameObject.activeSelf && buttons.Count == 0)
            {
                extraContents.gameObject.SetActive(false);
            }

            else if (buttons.Count > 0)
            {
                extraContents.gameObject.SetActive(true);
            }
        }

        protected override void OnFullyHiddenBegin()
        {
            base.OnFullyHiddenBegin();
            // Destroying here means a hidden bubble cannot be shown again; FoggPanelView creates a
            // new one each time.
            Destroy(gameObject);
        }

        public delegate void OnClickSpeechBubbleEvent(FoggSpeechBubbleView bubbleView);
        public event OnClickSpeechBubbleEvent OnClickSpeechBubble;

        public delegate void OnClickButtonEvent(FoggSpeechBubbleButtonView buttonView);
        public event OnClickButtonEvent OnClickButton;
    }
}
