/*
 * Builds a case-insensitive regex by inserting both inputs, escaped as literals, into a resolved
 * pattern.
 */
using System.Text.RegularExpressions;

public sealed class RegexFactory
{
    public static Regex CreateIgnoreCaseRegex(string first, string second)
    {
        var pattern = StringResolver.GetString(-997606938);

        return new Regex(string.Format(pattern, Regex.Escape(first), Regex.Escape(second)),
                         RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
    }
}
