/*
 * Adapts the LocalStore backend held in one field to IStore. Most members forward to a single
 * backend call. Achievements are granted and cleared through the same SetAchievement call, with
 * true or false. The ownership check is turned into a ValidationResult, and both stat reads fetch
 * one double and cast it to the type asked for.
 */
using System;
using StoreBackend;

public static partial class Utils
{
    public static partial class Store
    {
        /// <summary>
        /// IStore over the app-store backend (StoreBackend.LocalStore): its ownership answers map to
        /// Passed, Uncertain and Failed; int and float stats share the backend's numbers.
        /// </summary>
        class BackendStore : IStore
        {
            readonly LocalStore _backend = new LocalStore();

            public bool isInitialised { get { return _backend.isInitialised; } }
            public string storeName { get { return _backend.storeName; } }
            public string displayName { get { return _backend.userName; } }

            public void Initialise()
            {
                _backend.Initialise();
            }

            public void ShutDown()
            {
                _backend.ShutDown();
            }

            public void ValidateAsync(Action<ValidationResult> onValidationFinished)
            {
                // The backend calls back with an Ownership: Owned gives Passed, Unknown gives
                // Uncertain, and any other value gives Failed.
                _backend.CheckOwnershipAsync(ownership => onValidationFinished(
                    ownership == Ownership.Owned ? ValidationResult.Passed
                    : ownership == Ownership.Unknown ? ValidationResult.Uncertain
                    : ValidationResult.Failed));
            }

            public bool ResetStatsAndAchievements()
            {
                return _backend.ResetAll();
            }

            public bool GetIfHasAchievement(string achievementId, out bool hasAchievement)
            {
                return _backend.GetAchievement(achievementId, out hasAchievement);
            }

            public bool GiveAchievement(string achievementId)
            {
                return _backend.SetAchievement(achievementId, true);
            }

            public bool ClearAchievement(string achievementId)
            {
                return _backend.SetAchievement(achievementId, false);
            }

            public bool GetStat(string statId, out int value)
            {
                double stored;
                // The backend's bool is passed through unchanged, and value is assigned whether or
                // not the stat was found.
                bool found = _backend.GetStat(statId, out stored);
                // The cast truncates towards zero, so a stored 2.9 reads as 2 and -2.9 as -2.
                value = (int)stored;
                return found;
            }

            public bool GetStat(string statId, out float value)
            {
                double stored;
                bool found = _backend.GetStat(statId, out stored);
                // Narrowing to float can round stored values that a float cannot hold exactly.
                value = (float)stored;
                return found;
            }

            public bool SetStat(string statId, int value)
            {
                return _backend.SetStat(statId, value);
            }

            public bool SetStat(string statId, float value)
            {
                return _backend.SetStat(statId, value);
            }
        }
    }
}
