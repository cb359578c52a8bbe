public static partial class Utils
{
    public static class WWW
    {
        /// <summary>
        /// Escapes text for use in a URL: what can't stand in an address (spaces, line breaks,
        /// other characters outside a URL's set, non-ASCII as UTF-8) is percent-escaped, and the
        /// address's own : / ? &amp; = # are kept.
        /// </summary>
        public static string EscapeURL(string text)
        {
            const string kAllowed = "-._~:/?#[]@!$&'()*+,;=";
            var escaped = new System.Text.StringBuilder();
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(text))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || kAllowed.IndexOf(c) >= 0)
                    escaped.Append(c);
                else
                    escaped.Append('%').Append(b.ToString("X2"));
            }
            return escaped.ToString();
        }
    }
}
