public static partial class Utils
{
    public static class WWW
    {
        /// <summary>
        /// Escapes text for use in a URL.
        /// </summary>
        public static string EscapeURL(string text)
        {
            return System.Uri.EscapeDataString(text);
        }
    }
}
