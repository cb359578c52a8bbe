/*
 * Info card view for a departure the player cannot embark on right now. Awake caches the info
 * text, transport image, luggage label and heart label. Each refresh fills them from the
 * DepartureInfoCard's marked-up text, transport icon, luggage count and health change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.InfoCard
{
	public class DepartureCardView: InfoCardView
	{		
		Text		_infoText;
		Image		_transportIcon;
		Text		_luggageText;
		Text		_healthText;
		
		public new DepartureInfoCard infoCard
		{
			get { return (DepartureInfoCard)base.infoCard; }
			set { base.infoCard = value; }
		}
		
		protected override void Awake ()
		{
			GameObject infoText	= gameObject.FindChildWithName ("InfoText");
			_infoText			= infoText.GetComponent<Text> ();
			GameObject icon		= gameObject.FindChildWithName ("TransportImage");
			_transportIcon		= icon.GetComponent<Image> ();
			GameObject luggage	= gameObject.FindChildWithName ("LuggageText");
			_luggageText		= luggage.GetComponent<Text> ();
			GameObject healthOb = gameObject.FindChildWithName ("HeartText");
			_healthText			= healthOb.GetComponent<Text> ();
		}

		protected override void UpdateFromCurrentInfoCard ()
		{
			_infoText.text				= infoCard.markedUpText;
			_transportIcon.sprite		= infoCard.transportIcon;
			// Luggage reads as x followed by the count, so 3 slots show x3; the health change is
			// the plain integer, with a minus sign when it is negative.
			_luggageText.text			= "x" + infoCard.luggageCount;
			_healthText.text			= "" + infoCard.healthChange;
		}
	}
}
