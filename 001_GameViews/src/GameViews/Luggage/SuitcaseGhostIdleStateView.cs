/*
 * Shows a ghost suitcase's idle state. Each time the state is shown, it fills the price label from
 * the current city's market, then activates itself through the base view.
 */
using UnityEngine;

namespace GameViews.Luggage
{
    public class SuitcaseGhostIdleStateView : SuitcaseStateView
    {
        public UnityEngine.UI.Text priceText;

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

        public override void Show()
        {
            priceText.text = player.marketForCurrentCity.casePrice;

            base.Show();
        }
    }
}
