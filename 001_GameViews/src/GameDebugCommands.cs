/*
 * Gives a Unity component a set of developer console commands for debug builds, covering game
 * reset and saves, cities and teleporting, the clock, player health and money, story variables,
 * store stats and achievements, debug views and stored user data. The component registers its
 * handlers in Awake and removes them in OnDestroy, and every command that has an effect checks
 * Debug.isDebugBuild again. Commands reach live game state through static accessors that read the
 * shared game, player, map, clock and random services at call time. Commands that change player,
 * city or story state call DisableMultiplayerUploads before making the change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;
using Game;

using GameData;
using GameViews;
using GameResources;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;

using static Utils;
using Debug = UnityEngine.Debug;
using static Utils.Debug.Views;
using Teltedor;
using Game.Player;
using GameResources.MapData;

public class GameDebugCommands : MonoBehaviour
{
    void Awake()
	{
		// Registration happens only in debug builds, so release builds never expose any of these
		// commands to the console.
		if (Debug.isDebugBuild) {
			CommandHandlers.RegisterCommandHandlers(this);
		}
	}

    void OnDestroy()
    {
        // Unregistering under the same condition as Awake keeps the two calls paired, so the
        // handler system is not left holding a destroyed component.
        if (Debug.isDebugBuild) {
            CommandHandlers.UnregisterCommandHandlers(this);
        }
    }


    //
	// Debug Commands
	//
    [CommandHandler]public void ResetGame()
    {
        if(Debug.isDebugBuild && game != null)
        {
            Utils.Log("Debug Console: RESETTING GAME!");
            // User data is cleared before the reload so that the reloaded game starts from the
            // emptied data, and ResetRandomSeed gives it a fresh seed.
            UserData.Reset();
            game.Reload(Game.ReloadFlags.ResetRandomSeed);
        }
    }
    
    [CommandHandler]public void RestartGame()
    {
        if(Debug.isDebugBuild && game != null)
        {
            Utils.Log("Debug Console: RESTARTING GAME!");
            // Unlike ResetGame, this keeps user data and moves the random seed forward instead of
            // resetting it.
            game.Restart(Game.ReloadFlags.IncrementRandomSeed);
        }
    }
    
    [CommandHandler]public void RestartGameSkipIntro()
    {
        if(Debug.isDebugBuild && game != null)
        {
            Utils.Log("Debug Console: RESTARTING GAME! (Skipping Intro)");
            // The flags are combined with a bitwise OR, so one restart both skips the prologue and
            // advances the seed.
            game.Restart(Game.ReloadFlags.SkipPrologue | Game.ReloadFlags.IncrementRandomSeed);
        }
    }
    
    [CommandHandler]public void UseFixedGameSeedIndex(int seedIndex)
    {
        if (Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Using fixed seed " + seedIndex);
            // The index is only stored on the random service; this method does not restart or
            // reload anything.
            gameRandom.debugFixedSeedIndex = seedIndex;
        }
    }
    
    [CommandHandler]public void Reload()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: RELOADING GAME!");
            // A flags value of 0 asks for a plain reload with no seed change or prologue skip.
            game.Reload(0);
        }
    }
    
    [CommandHandler]public void SaveGame()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: SAVING GAME!");
            game.Save();
        }
    }

    [CommandHandler]public void RevertToPreviousSave()
    {
        if(Debug.isDebugBuild && game != null)
        {
            Utils.Log("Debug Console: REVERTING TO PREVIOUS SAVE!");
            // The revert must come before the reload so that the reload reads the reverted save.
            game.RevertSave();
            game.Reload(0); //Don't need a flag because save has already been reverted
        }
    }

    /// <summary>
    /// Builds a new list from the map's cities on every read, so callers can change it freely. Fake
    /// cities are left out, and the names are sorted with the default string comparison before the
    /// list is returned.
    /// </summary>
    private IList<string> teleportCityNames
    {
        get{
            List<string> cityNames = new List<string>();
            Utils.ReadOnlyDictionary<string, ICityInfo> cities = mapData.cities;
            foreach (ICityInfo cityInfo in cities.Values) {
                if(!cityInfo.isFakeCity)
                {
                    cityNames.Add(cityInfo.name);
                }
            }
            
            cityNames.Sort();
            return cityNames;
        }
    }
    /// <summary>
    /// Returns null while no game data exists. The story, store and globeController accessors pass
    /// that null on rather than throwing.
    /// </summary>
    private static IGame game
    {
        get{
            if(GameData.Static.gameData != null)
            {
                return GameData.Static.gameData.game;
            }
            return null;
        }
    }
    private static IPlayer player
    {
        get{
            return GameData.Static.player;
        }
    }
    private static IMapData mapData
    {
        get{
            return GameResources.Static.mapData;
        }
    }
    private static IDebugViewController debugViewController
    {
        get{
            return GameViews.Static.debugViewController;
        }
    }
    private static IGameRandom gameRandom
    {
        get{
            return GameData.Static.random;
        }
    }
    private static Story story
    {
        get{
            // Returns null when there is no game, so story commands depend on a game having been
            // loaded.
            return game != null ? game.story : null;
        }
    }
    private static IMutableClock clock
    {
        get{
            return GameData.Static.clock;
        }
    }
    private static StoreWrapper store
    {
        get{
            return game != null ? game.store : null;
        }
    }
    private static GlobeController globeController
    {
        get{
            return game != null ? game.globeController : null;
        }
    }


    [CommandHandler]private void InjectParseFeedbackSave(string saveRefId)
    {
        if(!string.IsNullOrEmpty(saveRefId))
        {
            Utils.Log("Debug Console: Injecting Parse feedback save with ref id " + saveRefId);
            // A null or empty ref id never gets this far, because the else branch only logs that
            // an id is needed.
            game.InjectFeedbackUploadedSave(saveRefId);
        }
        else
        {
            Utils.Log("Debug Console: Injecting Parse save requires a ref ID");
        }
    }

    [CommandHandler]private void InjectParseFailedLoadSave(string saveRefId)
    {
        if(!string.IsNullOrEmpty(saveRefId))
        {
            Utils.Log("Debug Console: Injecting Parse failed upload save with ref id " + saveRefId);
            game.InjectFailedLoadUploadedSave(saveRefId);
        }
        else
        {
            Utils.Log("Debug Console: Injecting Parse save requires a ref ID");
        }
    }



    //
    // Cities
    //

    [CommandHandler]public void ListCities()
    {
        if(Debug.isDebugBuild)
        {
            // Joins the same filtered, sorted names that ExploreCity and TeleportTo check against,
            // for example "Berlin,London,Paris".
            string cities = string.Join(",", teleportCityNames.ToArray());
            Utils.Log("Debug Console: CitiesList: " + cities);
        }
    }

    [CommandHandler]public void ExploreCity(string cityName)
    {
        if(Debug.isDebugBuild)
        {

            if(player != null)
            {
                // This match is exact and case-sensitive, unlike the one in TeleportTo. A name
                // such as "london" is rejected when the list holds "London".
                if(teleportCityNames.Contains(cityName))
                {   
                    Utils.Log("Debug Console: EXPLORING CITY \"" + cityName + "\"");
            
                    // Uploads are turned off before any explored state changes, so the debug
                    // change is not uploaded.
                    DisableMultiplayerUploads();

                    var explored = player.exploredCityNames;
                    explored.Add(cityName);
                    // The changed collection is written back through the property setter instead
                    // of relying only on the in-place Add.
                    player.exploredCityNames = explored;

                    // The current-city event fires only when the explored city is the one the
                    // player is standing in. Exploring any other city just updates the list.
                    if(player != null && player.currentCity != null && player.currentCity.name == cityName){
                        player.storyContentSeenForExplore = true;
                        DynamicEvent.Raise("PlayerExploredCurrentCity");
                    }

                    // Journeys are revealed at once, so newly explored routes appear on the globe
                    // without waiting for the normal reveal.
                    globeController.journeyRevealController.RevealVisibleJourneysImmediately();
                }
                else
                {
                    Utils.Log("Debug Console: Could not explore city \"" + cityName + "\" as it doesn't exist.");
                }
                
            }
            else
            {
                Utils.Log("Debug Console: Couldn't explore city as couldn't find player.");
            }

        }
    }

    [CommandHandler]public void ExploreCurrentCity()
    {
        if(Debug.isDebugBuild)
        {

            if(player != null)
            {
                // A city the player is in takes priority. If the player is travelling, the
                // journey's destination is explored instead.
                if(player.currentCity != null)
                {
                    string cityName = player.currentCity.name;
                    ExploreCity(cityName);
                }
                else if(player.activeJourney != null)
                {
                    string cityName = player.activeJourney.destinationCity.name;
                    ExploreCity(cityName);
                }
                else
                {
                    Utils.Log("Debug Console: Couldn't explore current city as player isn't at a city or travelling (?).");
                }
            }
            else
            {
                Utils.Log("Debug Console: Couldn't explore city as couldn't find player.");
            }

        }
    }

    [CommandHandler]public void ExploreAllCities()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: EXPLORING ALL CITIES!");

            // The whole explored list is replaced by every non-fake city at once, without adding
            // them one by one.
            player.exploredCityNames = teleportCityNames;

            // Runs the single-city path for the player's current or destination city so that its
            // story flag and event are raised. That path also turns off uploads.
            ExploreCurrentCity();
            
            globeController.journeyRevealController.RevealVisibleJourneysImmediately();
        }
    }



    [CommandHandler]public void TeleportTo(string cityName)
    {
        if(Debug.isDebugBuild)
        {
            // A null or empty name only logs an example of the expected usage.
            if(string.IsNullOrEmpty(cityName))
            {
                Utils.Log("Debug Console: Teleport To requires a city name e.g. \"TeleportTo London\"");
            }
            else
            {
                IList<string> cities = teleportCityNames;
                foreach (var name in cities) {
                    // Matches case-insensitively and swaps in the map's own spelling. For example,
                    // "paris" becomes "Paris" before the dictionary lookup.
                    if (name.ToLower() == cityName.ToLower()) {
                        cityName = name;
                        break;
                    }
                }

                // If no name matched, the text as typed is looked up. A city missing from the
                // list, such as a fake city, can still be found here when typed with exact case.
                ICityInfo cityToTeleportTo = mapData.cities.GetOrDefault(cityName);

                if(cityToTeleportTo != null)
                {
                    Utils.Log("Debug Console: Teleporting player to " + cityName);
            
                    DisableMultiplayerUploads();

                    game.player.TeleportPlayerTo(cityToTeleportTo);
                }
                else
                {
                    Utils.Log("Debug Console: Could not find city with name " + cityName);
                }
            }
        }
    }





    //
    // Time
    //   
    [CommandHandler]public void PauseTime()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("DebugConsole: Pausing time");
            // The pause is placed on its own DebugPause layer, so it can be removed without
            // touching pauses on other layers.
            clock.PauseTime(ClockLayer.DebugPause);
        }
    }
    
    [CommandHandler]public void ResumeTime()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("DebugConsole: Resuming time");
            // Only the DebugPause layer is cancelled. Time stays stopped if another layer is still
            // pausing it.
            clock.CancelTimeCommandForLayer(ClockLayer.DebugPause);
        }
    }
    
    [CommandHandler]public void SkipHour()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Attempting to Skip an hour");
            // The skip goes through the player, who may decline it, which is why the log only says
            // it is attempting.
            player.TrySkipHour();
        }
    }
    
    [CommandHandler]public void SkipDay()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Skipping a day");
            // The target is relative: the current time plus one day. The clock passes time toward
            // it with the 0.03f argument on the ClockTapSkip layer.
            clock.PassTimeUntilGameTime(clock.currentTime + Utils.Time.ForDays(1), 0.03f, ClockLayer.ClockTapSkip);
        }
    }
    
    [CommandHandler]public void SetDay(int day)
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Setting day to " + day + " (watch out for paradoxes! Time travel might break your game)");
            // Sets an absolute time directly with no gradual passing. Moving to an earlier day
            // than the current one is allowed.
            clock.currentTime = Utils.Time.ForDays(day);
        }
    }

    [CommandHandler]public void PassTimeToDay(int day)
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Passing time until day " + day);
            // Unlike SkipDay, the target is an absolute day, and the clock passes toward it with
            // the smaller 0.001f argument.
            clock.PassTimeUntilGameTime(Utils.Time.ForDays(day), 0.001f, ClockLayer.ClockTapSkip);
        }
    }
    

    //
    // Player
    //

    [CommandHandler]public void RefillHealth()
    {
        if(Debug.isDebugBuild)
        {
            // Passes 100 to SetHealth, so it follows the same path, including turning off uploads.
            SetHealth(100);
        }
    }

    [CommandHandler]public void SetHealth(int health)
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Setting Fogg's Health to " + health);

            DisableMultiplayerUploads();
            // The value is assigned as given. No range is enforced here, so 0 or negative values
            // go straight to the player.
            player.health = health;
        }
    }


    [CommandHandler]public void RefillMoney()
    {
        if(Debug.isDebugBuild)
        {
            // Goes through SetMoney with 4000, which is turned into a money value by ForPounds.
            SetMoney(4000);
        }
    }

    [CommandHandler]public void SetMoney(int pounds)
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Setting Money to £" + pounds);

            // Pounds are converted through MoneyValue.ForPounds before being passed to the player.
            // For example, SetMoney 50 sets the value for 50 pounds.
            player.SetMoney(GameData.MoneyValue.ForPounds(pounds));
        }
    }





    //
    // Story
    //
    [CommandHandler]public void FastStory()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Enabling fast story mode");
            GameViews.GameViews.instance.storyView.EnableDebugFastMode();
        }
    }


    [CommandHandler]public void SetStoryVariable(string variableName, string value)
    {
        if(Debug.isDebugBuild)
        {
            if(!string.IsNullOrEmpty(variableName))
            {
                // The text is converted to int, float or bool, tried in that order. A null result
                // means none of the three parsed.
                var typedValue = VariableValueToObject(value);
                if(typedValue != null)
                {
                    Utils.Log(Utils.LogType.Warning, "Debug Console: SetStoryVariable: Set story variable " + variableName + " to (" + typedValue.GetType().Name + "): " + typedValue);

                    DisableMultiplayerUploads();
                    // Uploads are turned off only when a value will actually be written. Parse
                    // failures and missing names change nothing.
                    story.state.SetVariable(variableName, typedValue);
                }
                else
                {
                    Utils.Log(Utils.LogType.Warning, "Debug Console: SetStoryVariable: Could not convert string (" + value + ") to an float, int32 or bool. Teltedor only accepts float, int or bool variables.");
                }
            }
            else
            {
                Utils.Log(Utils.LogType.Warning, "Debug Console: SetStoryVariable Usage: SetStoryVariable <variableName> <value>");
            }
        }
    }

    [CommandHandler]public void GetStoryVariable(string variableName)
    {
        if(Debug.isDebugBuild)
        {
            if(!string.IsNullOrEmpty(variableName))
            {
                var value = story.state.GetVariable(variableName);
                // A null result is reported as having no value rather than being treated as an
                // error.
                if(value != null)
                {
                    Utils.Log("Debug Console: Story Variable " + variableName + " has value (" + value.GetType().Name + "): " + value);
                }
                else
                {
                    Utils.Log("Debug Console: Story Variable " + variableName + " has no value.");
                }
            }
            else
            {
                Utils.Log(Utils.LogType.Warning, "Debug Console: GetStoryVariable Usage: GetStoryVariable <variableName>");
            }
        }
    }


    [CommandHandler]public void SetGlobeGradient(string gradientName)
    {
        if (Debug.isDebugBuild) {
            // Only null is rejected, so an empty name still goes through to ShowGradientNamed.
            if(gradientName != null)
            {
                Utils.Log("Debug Console: Setting gradient to " + gradientName);
                // Reads the game from GameData.Static directly, not through the null-checked game
                // accessor.
                GameData.Static.game.globeController.ShowGradientNamed(gradientName, 0f);
            }
        }
    }


    
    //
    // Store
    //

    [CommandHandler]public void HasStoreAchievement(string achievementName)
    {
        if(Debug.isDebugBuild)
        {
            if(!string.IsNullOrEmpty(achievementName))
            {
                // GetAchievement returns a bool, and both outcomes are logged so the state can be
                // read from the console.
                if(store.GetAchievement(achievementName))
                {
                    Utils.Log("Debug Console: User has achievement " + achievementName);
                }
                else
                {
                    Utils.Log("Debug Console: User does not have achievement " + achievementName);
                }
            }
            else
            {
                Utils.Log("Debug Console: Need achievement name");
            }
        }
    }

    [CommandHandler]public void GiveStoreAchievement(string achievementName)
    {
        if(Debug.isDebugBuild)
        {
            if(!string.IsNullOrEmpty(achievementName))
            {
                Utils.Log("Debug Console: Giving user achievement " + achievementName);
                store.GiveAchievement(achievementName);
            }
            else
            {
                Utils.Log("Debug Console: Need achievement name");
            }
        }
    }
    
    [CommandHandler]public void ClearStoreAchievement(string achievementName)
    {
        if(Debug.isDebugBuild)
        {
            if(!string.IsNullOrEmpty(achievementName))
            {
                Utils.Log("Debug Console: Clearing user achievement " + achievementName);
                store.ClearAchievement(achievementName);
            }
            else
            {
                Utils.Log("Debug Console: Need achievement name");
            }
        }
    }

    /// <summary>
    /// The value stays 0 if GetStat leaves the out parameter unchanged.
    /// </summary>
    [CommandHandler]public void GetStoreStatInt(string statName)
    {
        if(!Debug.isDebugBuild) return;
        if(!string.IsNullOrEmpty(statName))
        {
            int statValue = 0;
            // The int overload of GetStat is chosen because statValue is declared as int.
            // GetStoreStatFloat picks the float overload the same way.
            store.GetStat(statName, out statValue);

            Utils.Log("Debug Console: User stat " + statName + " value is " + statValue);
        }
        else
        {
            Utils.Log("Debug Console: Need stat name");
        }
    }

    [CommandHandler]public void SetStoreStatInt(string statName, int value)
    {
        if(Debug.isDebugBuild)
        {
            if(!string.IsNullOrEmpty(statName))
            {
                Utils.Log("Debug Console: Setting (int) stat " + statName + " to " + value);
                // The int and float setters are separate commands, so the argument type picks
                // which SetStat overload runs.
                store.SetStat(statName, value);
            }
            else
            {
                Utils.Log("Debug Console: Need stat name");
            }
        }
    }

    [CommandHandler]public void GetStoreStatFloat(string statName)
    {
        if(!Debug.isDebugBuild) return;
        if(!string.IsNullOrEmpty(statName))
        {
            float statValue = 0.0f;
            // As with the int version, statValue is logged as 0.0 if GetStat leaves the out
            // parameter unchanged.
            store.GetStat(statName, out statValue);

            Utils.Log("Debug Console: User stat " + statName + " value is " + statValue);
        }
        else
        {
            Utils.Log("Debug Console: Need stat name");
        }
    }

    [CommandHandler]public void SetStoreStatFloat(string statName, float value)
    {
        if(Debug.isDebugBuild)
        {
            if(!string.IsNullOrEmpty(statName))
            {
                Utils.Log("Debug Console: Setting (float) stat " + statName + " to " + value);
                store.SetStat(statName, value);
            }
            else
            {
                Utils.Log("Debug Console: Need stat name");
            }
        }
    }

    [CommandHandler]public void ClearStoreStatsAndAchievements()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("Debug Console: Clearing user stats and achivements.");
            // Clears stats and achievements together in one store call, with no name argument.
            store.ClearStatsAndAchievements();
        }
    }



    //
    // DebugViews
    //
    [CommandHandler]public void ShowDebugView(string viewName)
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("DebugConsole: Showing debug view " + viewName);
            // The view name goes to the controller without any check here, so empty or unknown
            // names are handled by the controller.
            debugViewController.ShowDebugView(viewName);
        }
    }
    
    [CommandHandler]public void HideDebugView()
    {
        if(Debug.isDebugBuild)
        {
            Utils.Log("DebugConsole: Hiding current debug view");
            debugViewController.HideDebugView();
        }
    }
    

    [CommandHandler]public void RemoveUserDataEntry(string path)
    {
        if (Debug.isDebugBuild) {
            if (!string.IsNullOrEmpty(path)) {
                // The existence check lets a missing path be reported instead of removed silently.
                // A null or empty path does nothing and logs nothing.
                if (UserData.Exists(path)) {
                    Utils.Log("DebugConsole: Deleting user data entry at: " + path);
                    UserData.RemoveEntry(path);
                } else {
                    Utils.Log("DebugConsole: No entry exists to delete at: " + path);
                }
            }
        }
    }
    
    [CommandHandler]public void RemoveUserDataEntriesMatching(string pathRegex)
    {
        if (Debug.isDebugBuild) {
            if (!string.IsNullOrEmpty(pathRegex)) {
                Utils.Log("DebugConsole: Deleting user data entries matching regex: " + pathRegex);
                // The pattern is passed to UserData.EntriesMatching, and each returned entry is
                // logged before it is removed, so the console lists exactly what was deleted.
                var entriesToDelete = UserData.EntriesMatching(pathRegex);
                foreach (var entry in entriesToDelete) {
                    Utils.Log(" - Deleting: " + entry);
                    UserData.RemoveEntry(entry);
                }
                Utils.Log("Done.");
            }
        }
    }
    



    //
    // Utils
    //
    private object VariableValueToObject(string value)
    {
        // Parse order decides the type. "3" becomes an int, "3.5" fails as an int and becomes a
        // float, "true" becomes a bool, and "abc" gives null. Because int is tried first, whole
        // numbers never become floats.
        if(value != null)
        {
            //Int32
            int intValue;
            if(Int32.TryParse(value, out intValue))
            {
                return intValue;
            }

            //Float
            float floatValue;
            // Single.TryParse uses the current culture, so the decimal separator it accepts
            // follows the device's locale settings.
            if(Single.TryParse(value, out floatValue))
            {
                return floatValue;
            }

            //Bool
            bool boolValue;
            if(Boolean.TryParse(value, out boolValue))
            {
                return boolValue;
            }

            // Text that is not null but cannot be parsed returns null, the same result as null
            // input, and callers treat both as a conversion failure.
            return null;
        }

        return null;
    }
    
    /// <summary>
    /// This shared step is called by ExploreCity, TeleportTo, SetHealth and SetStoryVariable before
    /// they change state. It logs the reason, then tells the game to stop multiplayer uploads.
    /// </summary>
    private void DisableMultiplayerUploads()
    {
        Utils.Log ("Disabling upload to Parse as debug features have been used.");
        game.DisableMultiplayerUploads();
    }
}
