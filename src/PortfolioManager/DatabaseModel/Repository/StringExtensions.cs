using System;

/// <summary>
/// String helpers for stored names.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Cuts the text to at most maxLength characters, the length of the column it is compared with.
    /// </summary>
    public static string Truncate(string value, int maxLength) =>
        value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);

    /// <summary>
    /// Removes the suffix from the end of the text as often as it is found there.
    /// </summary>
    public static string TrimEndMatches(string value, string suffix, StringComparison comparison)
    {
        if (string.IsNullOrEmpty(suffix))
            return value;
        while (value.EndsWith(suffix, comparison))
            value = value.Substring(0, value.Length - suffix.Length);
        return value;
    }
}
