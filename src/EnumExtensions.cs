/*
 * Returns an enum value's DescriptionAttribute text, or the member name when that field has no
 * such attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

internal static class EnumExtensions
{
    public static string GetDescription(this Enum members)
    {
        var result = members.GetType().GetField(members.ToString())
            .GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute;
        return result == null ? members.ToString() : result.Description;
    }
}
