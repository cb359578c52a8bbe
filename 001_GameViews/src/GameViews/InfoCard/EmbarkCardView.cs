/*
 * Info card view for a journey the player can embark on now. Awake caches the transport name
 * label, plus the icon, luggage and heart labels found under the EmbarkButton child. Each refresh
 * fills these from the DepartureInfoCard, with the title in upper case. Pressing embark plays a
 * click sound when a game exists and raises an InfoCardChoseEmbarkOnJourney event with the
 * journey.
 */
using UnityEngine;
using System.Collections.Generic;

using GameData;

using UnityEngine.UI;

namespace GameViews.InfoCard
{
	public class EmbarkCardView: InfoCardView
	{		
		Text 			_transportName;
		Image			_transportIcon;
		
		// Luggage and health
		Text			_luggageText;
		Text			_healthText;
		
		public new DepartureInfoCard infoCard
		{
			get { return (DepartureInfoCard)base.infoCard; }
			set { base.infoCard = value; }
		}
		
		protected override void Awake ()
		{
			// Cache some stuff
			GameObject transportName		= gameObject.FindChildWithName ("TransportNameText");
			_transportName					= transportName.GetComponent<Text> ();
			GameObject embarkButton			= gameObject.FindChildWithName ("EmbarkButton");
			// These three lookups search under EmbarkButton, not the card root, so the prefab must
			// nest TransportImage, LuggageText and HeartText inside that button.
			GameObject embarkTransportIcon	= embarkButton.FindChildWithName("TransportImage");
			_transportIcon					= embarkTransportIcon.GetComponent<Image> ();
			GameObject embarkLuggage		= embarkButton.FindChildWithName ("LuggageText");
			_luggageText					= embarkLuggage.GetComponent<Text> ();
			GameObject heart				= embarkButton.FindChildWithName ("HeartText");
			_healthText						= heart.GetComponent<Text> ();
		}
		
		protected override void UpdateFromCurrentInfoCard ()
		{
			_transportName.text				= infoCard.transportTitle.ToUpper();
			_transportIcon.sprite			= infoCard.transportIcon;
			_luggageText.text 				= "x" + infoCard.luggageCount;
			_healthText.text				= "" + infoCard.healthChange;
		}
		
		/// <summary>
		/// No base click handling runs here, so embarking does not trigger the card's own OnClick
		/// scroll.
		/// </summary>
		public void OnClickedEmbark()
		{
			// The sound is skipped when no game is set, but the event is still raised.
			if(GameData.Static.game != null)
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
			
			DynamicEvent.Raise("InfoCardChoseEmbarkOnJourney", new Dictionary<string, object>{
				{ "journey", infoCard.journey },
			});
		}
	}
}
