/*
 * Captures an exception as plain data: its type name, a list of name/text pairs, and a nested
 * ExceptionDetails for each inner exception. CollectDetails adds message and stack trace first,
 * then every public property of the runtime type that yields non-empty text. Strings are used
 * as-is, dictionaries become key/value lines, other sequences become one line per item, and any
 * other value is dropped. The recursion in the constructor mirrors the InnerException chain, and
 * the innermost level has a null inner error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

public sealed class ExceptionDetails
{
    private readonly string typeName;
    private readonly List<NameValuePair> details;
    private readonly ExceptionDetails innerError;

    public ExceptionDetails(Exception exception)
    {
        this.typeName = exception.GetType().ToString();
        this.details = CollectDetails(exception);
        if (exception.InnerException != null)
        {
            // Recurses once per level of the chain, so a three-deep chain gives three linked
            // instances.
            this.innerError = new ExceptionDetails(exception.InnerException);
        }
    }

    public string GetTypeName()
    {
        return this.typeName;
    }

    public IReadOnlyList<NameValuePair> GetDetails()
    {
        return this.details;
    }

    public ExceptionDetails GetInnerError()
    {
        return this.innerError;
    }

    private static List<NameValuePair> CollectDetails(Exception exception)
    {
        var result = new List<NameValuePair>();
        string messageKey = StringResolver.GetString(-997507154);
        string stackTraceKey = StringResolver.GetString(-997608973);

        result.Add(new NameValuePair(messageKey, exception.Message));
        result.Add(new NameValuePair(stackTraceKey, exception.StackTrace));

        foreach (PropertyInfo property in exception.GetType().GetProperties())
        {
            // One property, named by a resolved key, is always skipped before its value is read.
            if (property.Name == StringResolver.GetString(-997608990))
            {
                continue;
            }

            object value = property.GetValue(exception, null);
            if (value == null)
            {
                continue;
            }

            string text = string.Empty;
            // The string test must come before IEnumerable, since a string is enumerable and would
            // otherwise be split into one character per line.
            if (value is string)
            {
                text = (string)value;
            }
            else if (value is IDictionary)
            {
                text = FormatDictionary((IDictionary)value);
            }
            else if (value is IEnumerable)
            {
                text = FormatEnumerable((IEnumerable)value);
            }

            // Non-text values such as numbers leave text empty and are dropped. A property whose
            // name equals either key is dropped too, so message and stack trace are not listed
            // twice.
            if (!string.IsNullOrEmpty(text) && property.Name != messageKey && property.Name != stackTraceKey)
            {
                result.Add(new NameValuePair(property.Name, text));
            }
        }

        return result;
    }

    private static string FormatEnumerable(IEnumerable items)
    {
        StringBuilder builder = new StringBuilder();
        foreach (object item in items)
        {
            if (item != null)
            {
                builder.AppendLine(item.ToString());
            }
            else
            {
                // A null item still takes a line, using the text resolved from the same key as
                // Defaults3.DefaultMessage.
                builder.AppendLine(StringResolver.GetString(-997469879));
            }
        }

        return builder.ToString();
    }

    private static string FormatDictionary(IDictionary dictionary)
    {
        StringBuilder builder = new StringBuilder();
        IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Entries whose key or value is null are left out entirely.
            if (enumerator.Key != null && enumerator.Value != null)
            {
                builder.AppendLine(string.Format(StringResolver.GetString(-997609015), enumerator.Key, enumerator.Value));
            }
        }

        return builder.ToString();
    }
}
