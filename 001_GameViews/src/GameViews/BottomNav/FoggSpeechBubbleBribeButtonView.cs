/*
 * Shows one bribe option as a button with a price and a departure-day label. It also records how
 * many days that option stands for, which FoggPanelView reads on click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game;
using GameData;

namespace GameViews.BottomNav
{
    public class FoggSpeechBubbleBribeButtonView : FoggSpeechBubbleButtonView
    {
        public Text departureText;
        protected BribeChoice bribe;
        public int days;

        public void SetBribe(BribeChoice bribe, int numDays)
        {
            this.bribe = bribe;

            // A zero price reads "No charge!"; any other price shows only its pounds part after
            // the £ sign.
            if (this.bribe.price.Equals(MoneyValue.zero))
            {
                SetText("No charge!");
            } 
            else
            {
                SetText("£" + this.bribe.price.pounds.ToString());
            }
            SetDepartureText(this.bribe.departureDayString);
            // Set from the caller, which passes the button's 1-based position.
            days = numDays;
        }

        public void SetDepartureText(string departureText)
        {
            this.departureText.text = departureText;
        }
    }
}
