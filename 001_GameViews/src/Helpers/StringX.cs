/// <summary>
/// Extension methods on string.
/// </summary>
public static class StringX
{
    /// <summary>
    /// As an extension it can be called on a null string without throwing, since the call does not
    /// dereference the receiver.
    /// </summary>
    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public static bool IsNullOrWhiteSpace(this string text)
    {
        return string.IsNullOrWhiteSpace(text);
    }

    public static string ToLowerFirstCharacter(this string text)
    {
        // Only the first character changes, e.g. "Hello" to "hello"; null or empty text comes back
        // as it is, which also keeps text[0] from being read.
        return string.IsNullOrEmpty(text) ? text : char.ToLower(text[0]) + text.Substring(1);
    }

    public static string ToUpperFirstCharacter(this string text)
    {
        return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
    }

    /// <summary>The text with its markup parsed (TextMarkup.Parse).</summary>
    public static string Parse(this string text)
    {
        return TextMarkup.Parse(text);
    }
}
