public static partial class Utils
{
    public static class Enum
    {
        /// <summary>
        /// Parses an enum member's name (as written, e.g. "Trading"); false for null or unknown names.
        /// </summary>
        public static bool TryParseEnum<T>(string name, out T value) where T : struct
        {
            return System.Enum.TryParse(name, out value);
        }
    }
}
