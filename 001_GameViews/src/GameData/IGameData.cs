/*
 * Gathers the game's state services behind one interface, so a caller holding it reaches the
 * player, clock, money, markets, journeys and the rest through one object.
 */
using GameData.Journeys;
using GameData.Multiplayer;

namespace GameData
{
    /// <summary>
    /// The game's state services, and the calendar of game days.
    /// </summary>
    public interface IGameData
    {
        Game.IGame game { get; }
        Game.Player.IPlayer player { get; }
        /// <summary>
        /// The clock and money come in their mutable forms, so any holder can give clock commands
        /// and change cash, not only read them.
        /// </summary>
        IMutableClock clock { get; }
        IMutableMoney money { get; }
        IMarkets markets { get; }
        ICities cities { get; }
        IJourneyData journeyData { get; }
        IItems items { get; }
        IGameRandom random { get; }
        IMultiplayerData multiplayerData { get; }
        IClueGeneration clueGeneration { get; }
        IVersionNumber appVersionNumber { get; }
        GameResources.IGameResources resources { get; }
        Constants.Weekday DayOfWeekFromDayNumber(int dayNumber);
    }
}
