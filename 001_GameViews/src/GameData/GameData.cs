/*
 * Acts as the hub for game state: on enable it registers itself as the shared instance and caches
 * the subsystems (clock, money, markets, cities, journeys, items, random, clue generation,
 * version) from components on its own GameObject, plus multiplayer data and resources from the
 * children named Multiplayer and Resources. Static reads every shortcut through the instance
 * property, so those shortcuts see null until some GameData is enabled. The game, player and story
 * come from the game container instead, and the class also supplies day-number to weekday
 * arithmetic.
 */
using System;
using UnityEngine;
using GameData.Journeys;
using GameData.Multiplayer;

namespace GameData
{
    public class GameData : MonoBehaviour,
                            IGameData
    {
        // Hooking up members to the Component is done in code, rather than the IDE, so that 
        // the prefab will definitely work outside the IDE where we don't expect scripts to be
        // aware of their container.
        public Game.IGameContainer  _game;
        /// <summary>
        /// Filled in OnEnable; until then the matching properties return null.
        /// </summary>
        private IMutableClock       _clock;
        private IMutableMoney       _money;
        private IMarkets            _markets;
        private ICities             _cities;
        private IJourneyData        _journeys;
        private Items               _items;
        private IGameRandom         _random;
        private IMultiplayerData    _multiplayerData;
        private IClueGeneration     _clueGeneration;
        private IVersionNumber      _appVersionNumber;
        private GameResources.IGameResources _resources;

        private static WeakReference<GameData> _instance = new WeakReference<GameData>();
        public static IGameData     instance                        { get{ return _instance.Target; } }
        /// <summary>
        /// Reads _game.Result, so _game must be assigned before game, player or story is read;
        /// player and story give null while game is null.
        /// </summary>
        public Game.IGame           game                            { get{ return _game.Result; } }
        public Game.Player.IPlayer  player                          { get{ return (game != null) ? game.player : null; } }
        public Teltedor.Story    story                           { get{ return (game != null) ? game.story : null; } }
        public IMutableClock        clock                           { get{ return _clock; } }
        public IMutableMoney        money                           { get{ return _money; } }
        public IMarkets             markets                         { get{ return _markets; } }
        public ICities              cities                          { get{ return _cities; } }
        public IJourneyData         journeyData                     { get{ return _journeys; } }
        public IItems               items                           { get{ return _items; } }
        public IGameRandom          random                          { get{ return _random; } }
        public IMultiplayerData     multiplayerData                 { get{ return _multiplayerData; } }
        public IClueGeneration      clueGeneration                  { get{ return _clueGeneration; } }
        public IVersionNumber       appVersionNumber                { get{ return _appVersionNumber; } }
        public GameResources.IGameResources resources               { get{ return _resources; } }

        /// <summary>
        /// Day 1 gives (1 + 1) % 7 = 2, Tuesday, matching Constants.firstDayWeekday; day 6 gives 7
        /// % 7 = 0, Sunday.
        /// </summary>
        public Constants.Weekday DayOfWeekFromDayNumber( int dayNumber )
        {
            // firstDayWeekday is Tuesday
            return ( Constants.Weekday )( ( dayNumber + 1 ) % Constants.daysPerWeek );
        }

        /// <summary>
        /// Jumps whole weeks first, then moves forward to the wanted weekday: start day 1, Friday,
        /// one week gives daysOffset 8, which falls on Tuesday, and the Tuesday-to-Friday
        /// difference 5 - 2 = 3 makes day 11. If the jumped day is already the wanted weekday the
        /// difference is 0 and daysOffset itself is returned.
        /// </summary>
        public int DayNumberForRelativeWeekday( int startDayNumber, Constants.Weekday desiredWeekday, int numWeeksOffset )
        {
            int daysPerWeek = Constants.daysPerWeek;
            int daysOffset = startDayNumber + ( daysPerWeek * numWeeksOffset );
            Constants.Weekday startDayWeekday = DayOfWeekFromDayNumber( daysOffset );
            return daysOffset + Constants.DaysBetweenWeekdays( startDayWeekday, desiredWeekday );
        }

        void OnEnable()
        {
            // Set before the lookups below, so the most recently enabled GameData replaces any
            // earlier one.
            _instance.Target    = this; // Be the new instance.

            _clock              = this.GetComponentWhichImplements<IMutableClock>();
            _money              = this.GetComponentWhichImplements<IMutableMoney>();
            _markets            = this.GetComponentWhichImplements<IMarkets>();
            _cities             = this.GetComponentWhichImplements<ICities>();
            _journeys           = this.GetComponent<IJourneyData>();
            _items              = this.GetComponent<Items>();
            _random             = this.GetComponentWhichImplements<IGameRandom>();
            // Multiplayer data and resources live on child objects found by these exact names, not
            // on this GameObject.
            GameObject multiplayerObj               = this.gameObject.FindChildWithName("Multiplayer");
            _clueGeneration     = this.GetComponentWhichImplements<IClueGeneration>();
            _appVersionNumber   = this.GetComponentWhichImplements<IVersionNumber>();
            _multiplayerData    = multiplayerObj.GetComponentWhichImplements<IMultiplayerData>();
            GameObject resourcesObject = this.gameObject.FindChildWithName( "Resources" );
            _resources = resourcesObject.GetComponentWhichImplements<GameResources.IGameResources>();
        }

        void OnDisable()
        {
            // Only clears the shared instance if it still points here, so disabling an older
            // GameData does not wipe a newer one enabled after it.
            if ( _instance.Target == this )
            {
                _instance.Target                        = null; // We've lost our way.
            }

            _clock              = null;
            _money              = null;
            _markets            = null;
            _journeys           = null;
            _items              = null;
            _random             = null;
            _multiplayerData    = null;
            _appVersionNumber   = null;
            _resources          = null;
        }
    }
}
