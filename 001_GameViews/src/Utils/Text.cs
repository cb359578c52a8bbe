public static partial class Utils
{
    /// <summary>
    /// Tests whether a character is one of the ten ASCII vowel letters, in either case.
    /// </summary>
    public static class Text
    {
        public static bool CharacterIsAVowel(char character)
        {
            return "aeiouAEIOU".IndexOf(character) >= 0;
        }
    }
}
