using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Thrown where a switch over an enum meets a value it does not handle.
/// </summary>
[Serializable]
public sealed class InvalidEnumException : Exception
{
    public InvalidEnumException(Enum value, string name)
        : base(string.Format("Unexpected value '{0}' of {1}.", value, name))
    {
    }
}

/// <summary>
/// Makes a sequence of one item, for calls that take a sequence.
/// </summary>
public static class ChartSeriesFactory
{
    public static T[] Yield<T>(T item)
    {
        return new[] { item };
    }
}

/// <summary>
/// Builds the texts of error reports: a message with labelled details, and failures grouped by
/// category.
/// </summary>
public static class ErrorReportBuilder
{
    /// <summary>
    /// The message, then one "label: value" line per pair.
    /// </summary>
    public static string FormatMessageWithPairs(string message, Tuple<string, string>[] pairs)
    {
        var text = new StringBuilder(message);
        foreach (var pair in pairs)
        {
            text.AppendLine();
            text.Append(pair.Item1).Append(": ").Append(pair.Item2);
        }
        return text.ToString();
    }

    /// <summary>
    /// One line per failure, "category: message", categories in the dictionary's order; a failure
    /// holding an exception shows the exception's message.
    /// </summary>
    public static string FormatErrorsByKey<TFailures>(IReadOnlyDictionary<string, TFailures> errorsByKey) where TFailures : IEnumerable<Failure>
    {
        return string.Join(Environment.NewLine, errorsByKey.SelectMany(pair => pair.Value.Select(failure =>
            string.Format("{0}: {1}", pair.Key, failure.GetKind() == ValidationFailureKind.Exception ? failure.Exception.Message : failure.ErrorMessage))));
    }
}
