/*
 * Reads public static properties, found by resolved names, from a given type, including properties
 * inherited from base types through FlattenHierarchy, and casts them to string or string array.
 */
using System;
using System.Reflection;

public sealed class StaticPropertyReader2
{
    private static readonly BindingFlags staticFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;

    /// <summary>
    /// The target is null because the property is static. If no such property exists, GetProperty
    /// returns null and the call throws.
    /// </summary>
    public static string GetStaticName(Type type) => (string)type.GetProperty(StringResolver.GetString(-997511652), staticFlags).GetValue(null, null);

    public static string GetStaticDescription(Type type) => (string)type.GetProperty(StringResolver.GetString(-997507515), staticFlags).GetValue(null, null);

    public static string[] GetStaticStringArray(Type type) => (string[])type.GetProperty(StringResolver.GetString(-997497098), staticFlags).GetValue(null, null);
}
