using System;
using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// Choices fixed by the game's seed (a chapter title), and a few unseeded ones.
    /// </summary>
    public interface IGameRandom
    {
        int seedIndex { get; set; }
        /// <summary>
        /// When 0 or more, every seed index set later becomes this one; -1 for none.
        /// </summary>
        int debugFixedSeedIndex { get; set; }
        string currentSeedString { get; }
        void StartNewSeed();
        /// <summary>
        /// 0 to 1, the same for the same string and seed.
        /// </summary>
        float TweakValueForString(string sourceString);
        int TweakIndexForArrayWithSeedString(int numElementsInArray, string seedString);
        T TweakElementFromArrayWithSeedString<T>(IList<T> array, string seedString);
        /// <summary>
        /// An element counts when the rule gives non-null; unseeded.
        /// </summary>
        U PickViableElementFromArray<T, U>(ICollection<T> inputElements, Func<T, U> rule, float expectedNumberOfRejections = 1.0f);
    }
}
