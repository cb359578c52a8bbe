/*
 * Shortcuts from anywhere to the active GameData instance and its subsystems. Each property
 * returns null when no GameData is enabled, and globeController also returns null while the game
 * itself is missing, so callers must check for null before use.
 */
using GameData.Multiplayer;
using GameData.Journeys;

namespace GameData
{
    public static class Static
    {
        /// <summary>
        /// Reads GameData.instance on every access, so it follows whichever GameData was enabled
        /// most recently.
        /// </summary>
        public static IGameData         gameData                    { get{ return GameData.instance; } }
        public static Game.Player.IPlayer    player                 { get{ return gameData != null ? gameData.player : null; } }
        public static Game.IGame        game                        { get{ return gameData != null ? gameData.game : null; } }
        /// <summary>
        /// Goes through game rather than gameData, so it needs both a GameData and a game.
        /// </summary>
        public static Game.GlobeController globeController          { get{ return game != null ? game.globeController : null; } }
        public static IMutableClock     clock                       { get{ return gameData != null ? gameData.clock : null; } }
        public static IMutableMoney     money                       { get{ return gameData != null ? gameData.money : null; } }
        public static IMarkets          markets                     { get{ return gameData != null ? gameData.markets : null; } }
        public static ICities           cities                      { get{ return gameData != null ? gameData.cities : null; } }
        public static IJourneyData      journeyData                 { get{ return gameData != null ? gameData.journeyData : null; } }
        public static IItems            items                       { get{ return gameData != null ? gameData.items : null; } }
        public static IGameRandom       random                      { get{ return gameData != null ? gameData.random : null; } }
        public static IClueGeneration   clueGeneration              { get{ return gameData != null ? gameData.clueGeneration : null; } }
        public static IMultiplayerData  multiplayerData             { get{ return gameData != null ? gameData.multiplayerData : null; } }
        public static IVersionNumber    appVersionNumber            { get{ return gameData != null ? gameData.appVersionNumber : null; } }
    }
}
