using System;
using System.Linq;

/// <summary>
/// Indents text for detail lines in messages.
/// </summary>
public static class StringIndentation
{
    /// <summary>
    /// Puts the given number of spaces before every line of the text, so "a\nb".Indent(2) gives
    /// "  a\n  b".
    /// </summary>
    public static string Indent(this string text, int spaces)
    {
        var padding = new string(' ', spaces);
        return string.Join("\n", text.Split('\n').Select(line => padding + line));
    }
}
