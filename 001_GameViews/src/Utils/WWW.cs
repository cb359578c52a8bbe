public static partial class Utils
{
    public static class WWW
    {
        /// <summary>
        /// Escapes text for use as one part of a URL, such as a query value.
        /// </summary>
        public static string EscapeURL(string text)
        {
            return System.Uri.EscapeDataString(text);
        }
    }
}
