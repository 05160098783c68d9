/*
 * Produces display strings by resolving a numeric key to a format template through StringResolver
 * and filling its placeholders with the arguments, so all literal text comes from those templates.
 */
using System.Linq;

public sealed class StringFormatter
{
    public static string FormatFourValues(string first, string second)
    {
        // Arguments are mirrored: placeholders {0} and {3} receive first, {1} and {2} receive
        // second, so a template can show each value twice.
        return string.Format(StringResolver.GetString(-997609031), first, second, second, first);
    }

    public static string FormatTwoValues(string first, string second)
    {
        return string.Format(StringResolver.GetString(-997607748), first, second);
    }

    public static string FormatTwoLabels(string first, string second)
    {
        return string.Format(StringResolver.GetString(-997607795), first, second);
    }

    public static string FormatOneValue(string value)
    {
        return string.Format(StringResolver.GetString(-997607583), value);
    }

    public static string FormatOneLabel(string value)
    {
        return string.Format(StringResolver.GetString(-997607607), value);
    }

    public static string FormatOneItem(string value)
    {
        return string.Format(StringResolver.GetString(-997607627), value);
    }

    public static string FormatThreeValues(string first, string second, string third)
    {
        return string.Format(StringResolver.GetString(-997607651), first, second, third);
    }

    public static string FormatThreeLabels(string first, string second, string third)
    {
        return string.Format(StringResolver.GetString(-997607495), first, second, third);
    }

    public static string FormatFiveValues(string first, string second, string third, string fourth, string fifth)
    {
        // The order is swapped: {1} receives third and {2} receives second, while {0}, {3} and {4}
        // follow the parameter order.
        return string.Format(StringResolver.GetString(-997608329), first, third, second, fourth, fifth);
    }

    public static string JoinWithPrefix(string first, string second, string[] items)
    {
        // Each item is wrapped on both sides by the same resolved string, and the wrapped items
        // are joined with a separator; items a and b with wrapper W and separator S give WaWSWbW,
        // an empty array gives an empty string, and a null array throws ArgumentNullException from
        // Select.
        var joined = string.Join(StringResolver.GetString(-997471546),
            items.Select(item => StringResolver.GetString(-997469089) + item + StringResolver.GetString(-997469089)));
        return string.Format(StringResolver.GetString(-997608230), first, second, joined);
    }

    public static string JoinWithSuffix(string first, string second, string[] items)
    {
        // Builds the joined list exactly as JoinWithPrefix does; only the outer template differs.
        var joined = string.Join(StringResolver.GetString(-997471546),
            items.Select(item => StringResolver.GetString(-997469089) + item + StringResolver.GetString(-997469089)));
        return string.Format(StringResolver.GetString(-997608270), first, second, joined);
    }

    public static string FormatWrapped(string value)
    {
        return string.Format(StringResolver.GetString(-997608317), value);
    }
}
