using System;

/// <summary>
/// Marks a string field whose value must match a pattern; the message says what is expected.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RegexAttribute : Attribute
{
    public readonly string pattern;
    public readonly string helpMessage;

    public RegexAttribute(string pattern, string helpMessage)
    {
        this.pattern = pattern;
        this.helpMessage = helpMessage;
    }

    public RegexAttribute(RegexHelper.CommonRegexPattern pattern, string helpMessage)
        : this(RegexHelper.commonRegexPatterns[pattern], helpMessage)
    {
    }
}
