/*
 * Holds one queued speech bubble: its text, already run through TextMarkup, and an optional list
 * of button labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.BottomNav
{
    public class FoggBubbleItem
    {
        private string _text;
        public string text {
            get { return _text; }
            set
            {
                _text = value;
                // The getter returns the parsed text, never the raw input.
                _text = TextMarkup.Parse(_text);
            }
        }
        
        public string[] buttonTexts;

        /// <summary>
        /// Leaves buttonTexts null, which FoggSpeechBubbleView.SetData treats as a bubble with no
        /// buttons.
        /// </summary>
        public FoggBubbleItem(string text)
        {
            this.text = text;
        }

        public FoggBubbleItem(string text, string buttonText)
        {
            this.text = text;
            this.buttonTexts = new string[] { buttonText };
        }

        public FoggBubbleItem(string text, string[] buttonTexts)
        {
            this.text = text;
            this.buttonTexts = buttonTexts;
        }

        public bool IsValid()
        {
            // Checks the parsed text, so input that parses to empty is rejected.
            return !string.IsNullOrEmpty(text);
        }
    }
}
