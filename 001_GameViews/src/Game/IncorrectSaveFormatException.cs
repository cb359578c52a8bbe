using System;

namespace Game
{
    /// <summary>
    /// Thrown while loading a save written in another save format version than the game's.
    /// </summary>
    public class IncorrectSaveFormatException : Exception
    {
        public int saveFormatVersionFound { get; private set; }
        public int saveFormatVersionRequired { get; private set; }

        public IncorrectSaveFormatException(int found, int required)
            : base("Save format version " + found + " found, " + required + " required.")
        {
            saveFormatVersionFound = found;
            saveFormatVersionRequired = required;
        }
    }
}
