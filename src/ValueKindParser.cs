using System;

internal class ValueKindParser : ComponentBase
{
    public ValueKind Kind;
    public ComponentBase Parent;
    public bool IsResolved;

    /// <summary>
    /// The comparison is exact and case-sensitive; any unmatched text, including null, throws.
    /// </summary>
    public static ValueKind ParseKind(string text)
    {
        if (text == StringResolver.GetString(-997467258))
        {
            return ValueKind.Void;
        }
        if (text == StringResolver.GetString(-997469681))
        {
            return ValueKind.Number;
        }
        if (text == StringResolver.GetString(-997466970))
        {
            return ValueKind.List;
        }
        if (text == StringResolver.GetString(-997466991))
        {
            return ValueKind.Dictionary;
        }
        if (text == StringResolver.GetString(-997467000))
        {
            return ValueKind.DateTime;
        }
        if (text == StringResolver.GetString(-997467008))
        {
            return ValueKind.String;
        }
        if (text == StringResolver.GetString(-997466760))
        {
            return ValueKind.OrderedPair;
        }
        if (text == StringResolver.GetString(-997466761))
        {
            return ValueKind.Boolean;
        }
        if (text == StringResolver.GetString(-997466784))
        {
            return ValueKind.TimeSpan;
        }
        throw new ArgumentOutOfRangeException(StringResolver.GetString(-997466785) + text);
    }
}
