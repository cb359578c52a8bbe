using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Turns the game's text markup into display text: typographic quotes and dashes, tidy spacing,
/// &lt;br&gt; runs as line breaks, and &lt;n&gt;/&lt;p&gt; (negative/positive amounts) as colours.
/// </summary>
public static class TextMarkup
{
    const string kNegativeColour = "<color=#B02020FF>";
    const string kPositiveColour = "<color=#208020FF>";

    static readonly Regex kLineBreaks = new Regex(@"(<br\s*/?>\s*)+");
    static readonly Regex kSpacedHyphen = new Regex(@" - ");
    static readonly Regex kMissingSpaceAfterPunctuation = new Regex(@"([.,;:!?][”’]?)(?=\p{L})");
    static readonly Regex kRunsOfSpaces = new Regex(@"[ \t]{2,}");
    static readonly Regex kSpaceAfterLineBreak = new Regex(@"\n[ \t]+");

    public static string Parse(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        text = kLineBreaks.Replace(text, "\n");
        text = kSpacedHyphen.Replace(text, " — ");
        text = CurlQuotes(text);
        text = kMissingSpaceAfterPunctuation.Replace(text, "$1 ");
        text = kRunsOfSpaces.Replace(text, " ");
        text = kSpaceAfterLineBreak.Replace(text, "\n");
        text = text.Replace("<n>", kNegativeColour).Replace("</n>", "</color>");
        text = text.Replace("<p>", kPositiveColour).Replace("</p>", "</color>");
        return text.Trim();
    }

    /// <summary>
    /// A quote that starts the text or follows a space or an opening bracket or quote opens;
    /// any other (including an apostrophe inside a word) closes.
    /// </summary>
    static string CurlQuotes(string text)
    {
        var result = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '"' || c == '\'')
            {
                char previous = i > 0 ? result[result.Length - 1] : ' ';
                bool opening = char.IsWhiteSpace(previous) || "([{“‘—".IndexOf(previous) >= 0;
                if (c == '"')
                    c = opening ? '“' : '”';
                else
                    c = opening ? '‘' : '’';
            }
            result.Append(c);
        }
        return result.ToString();
    }
}
