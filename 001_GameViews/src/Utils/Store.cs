using System;

public static partial class Utils
{
    /// <summary>
    /// The storefront the game runs under (achievements, stats, the user's name, validation).
    /// </summary>
    public static partial class Store
    {
        public enum ValidationResult
        {
            Passed,
            Uncertain,
            Failed
        }

        public interface IStore
        {
            bool isInitialised { get; }
            string storeName { get; }
            /// <summary>The signed-in user's name, or null while there is none.</summary>
            string displayName { get; }

            void Initialise();
            void ShutDown();
            void ValidateAsync(Action<ValidationResult> onValidationFinished);

            bool ResetStatsAndAchievements();
            bool GetIfHasAchievement(string achievementId, out bool hasAchievement);
            bool GiveAchievement(string achievementId);
            bool ClearAchievement(string achievementId);
            bool GetStat(string statId, out int value);
            bool GetStat(string statId, out float value);
            bool SetStat(string statId, int value);
            bool SetStat(string statId, float value);
        }

        static IStore s_currentStore;

        /// <summary>The app-store backend, wrapped in BackendStore; made on first use.</summary>
        public static IStore currentStore
        {
            get { return s_currentStore ?? (s_currentStore = new BackendStore()); }
        }
    }
}
