using System.Collections.Generic;

/// <summary>
/// Regular expressions for common kinds of text.
/// </summary>
public static class RegexHelper
{
    public enum CommonRegexPattern
    {
        URL
    }

    public static readonly IDictionary<CommonRegexPattern, string> commonRegexPatterns = new Dictionary<CommonRegexPattern, string>
    {
        { CommonRegexPattern.URL, @"^(https?|mailto|ftp)://[^\s/$.?#].[^\s]*$" },
    };
}
