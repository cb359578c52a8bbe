using System.Linq;
using Game.Player;
using GameResources.MapData;
using GameViews.Globe;
using GameViews.InfoCard;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// On the Game object: turns what happens on the globe into camera moves and info cards. The
    /// camera follows the player when a journey begins and settles on the city of arrival.
    /// </summary>
    public class GlobeControls : MonoBehaviour
    {
        DynamicEventHelper _eventHelper = new DynamicEventHelper();

        /// <summary>
        /// Zooms the camera on the city; it cannot while the prologue spins the globe.
        /// </summary>
        public bool TryZoomOnCity(IMutableCity city)
        {
            if (city == null || globeCameraControls.mode == GlobeCameraControls.Mode.PrologueSpin)
            {
                return false;
            }
            globeCameraControls.ZoomOnObject(city.GetGameObject());
            return true;
        }

        /// <summary>
        /// Shows the clues about the selected city and the departures to it that the player can
        /// take, or hides the cards when no city is selected.
        /// </summary>
        public void DidSelectCity(ICityInfo city)
        {
            IInfoCardsView cardsView = GameViews.Static.infoCardView;
            if (city == null)
            {
                cardsView.isShown = false;
                return;
            }

            var cards = player.CluesForCity(city).Select(InfoCard.CreateInfoCardWithClue)
                .Concat(player.currentAvailableJourneys.Where(journey => journey.destinationCity == city).Select(InfoCard.CreateInfoCardForDepartureOnJourney))
                .ToList();
            cardsView.title = city.displayName;
            cardsView.infoCards = cards;
            cardsView.isShown = cards.Count > 0;
        }

        /// <summary>
        /// Shows a card for each ghost of the group selected on the globe; a cleared selection leaves
        /// the cards as they are.
        /// </summary>
        public void DidSelectGhostGroup(IGhostGroup group)
        {
            if (group == null)
            {
                return;
            }

            IInfoCardsView cardsView = GameViews.Static.infoCardView;
            cardsView.title = string.Empty;
            cardsView.infoCards = group.ghosts.Select(InfoCard.CreateInfoCardForGhost).ToList();
            cardsView.isShown = true;
        }

        /// <summary>
        /// Zooms on the player's city, or follows the player on a journey.
        /// </summary>
        public void FocusOnPlayer()
        {
            IGlobeView globeView = GameViews.Static.globeView;
            if (player.currentCity != null)
            {
                TryZoomOnCity(globeView.cityManager.GetCity(player.currentCity));
            }
            else
            {
                globeCameraControls.ZoomOnObject(globeView.player.gameObject);
            }
        }

        void Awake()
        {
            _eventHelper.AddListeners(new string[] { "PlayerBeganTravellingTo", "PlayerArrivedAtCity" }, (source, args) => FocusOnPlayer());
            _eventHelper.AddListener("GlobeMultiplayerGhostSelectionChanged", (source, args) => DidSelectGhostGroup(GameViews.Static.globeView.multiplayerManager.selectedGhostGroup));
        }

        void OnDestroy()
        {
            _eventHelper.RemoveAllListeners();
        }

        static IPlayer player { get { return GameData.Static.player; } }
        static GlobeCameraControls globeCameraControls { get { return GameData.Static.game.globeCameraControls; } }
    }
}
