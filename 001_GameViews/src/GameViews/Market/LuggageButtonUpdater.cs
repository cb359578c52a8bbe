/*
 * Each frame, fades the luggage toggle button in or out and sets its tooltip to the open or close
 * text. The button is wanted only when the player has a suitcase, the clock is not before day 2 in
 * London, and the story and overview views are neither showing nor pending. A fade starts only
 * when the wanted state differs from the tween's target, and the button is clickable only at full
 * opacity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Market
{
    public class LuggageButtonUpdater : MonoBehaviour
    {
        const float luggageButtonTweenSpeed = 2.5f;
        const string luggageButtonOpenText = "Open the luggage";
        const string luggageButtonCloseText = "Close the luggage";
        public CanvasGroup luggageButton;
        Button luggageButtonButton;
        FloatTween luggageButtonOpacityTween;


        static GameData.IGameData gameData
        {
            get
            {
                return GameData.Static.gameData;
            }
        }

        static Game.Player.IPlayer player
        {
            get
            {
                return gameData != null ? gameData.player : null;
            }
        }

        void Awake()
        {
            InitLuggageButton();
        }

        void Update()
        {
            UpdateLuggageButton();
        }

        void InitLuggageButton()
        {
            // Starts transparent, so the button stays hidden until an Update finds it wanted.
            luggageButtonOpacityTween = new FloatTween(0);
            luggageButtonButton = luggageButton.GetComponent<Button>();
        }

        void UpdateLuggageButton()
        {
            // With no player yet, the button is left as it is.
            if (player == null) {
                return;
            }

            bool inLondonUnavailabilityWindow = gameData.clock.currentTime.days < 2 && player.currentCity != null && player.currentCity.isLondon;

            if (luggageButtonOpacityTween.targetValue == 1) {
                if (player.suitcases.Count == 0 || inLondonUnavailabilityWindow || GameViews.instance.storyView.isShown || GameViews.instance.storyView.hasStory || GameViews.instance.overviewView.isShown) {
                    // The duration scales with the distance left to fade, so a full fade takes
                    // 1/2.5 = 0.4 s and fading out from 0.5 takes 0.2 s.
                    luggageButtonOpacityTween.Tween(0, luggageButtonOpacityTween.currentValue / luggageButtonTweenSpeed);
                }
            } else if (luggageButtonOpacityTween.targetValue == 0) {
                if (player.suitcases.Count > 0 && !inLondonUnavailabilityWindow && !GameViews.instance.storyView.isShown && !GameViews.instance.storyView.hasStory && !GameViews.instance.overviewView.isShown) {
                    luggageButtonOpacityTween.Tween(1, (1 - luggageButtonOpacityTween.currentValue) / luggageButtonTweenSpeed);
                }
            }
            luggageButtonOpacityTween.Loop();
            luggageButton.alpha = luggageButtonOpacityTween.currentValue;
            // Interactable only once alpha is exactly 1, so a button that is partly faded cannot
            // be pressed.
            luggageButton.interactable = luggageButtonButton.interactable = (luggageButton.alpha == 1);

            if (GameViews.instance.marketAndLuggageView.isShown) {
                luggageButton.GetComponent<TooltipInfo>().content = luggageButtonCloseText;
            } else {
                luggageButton.GetComponent<TooltipInfo>().content = luggageButtonOpenText;
            }
        }
    }
}
