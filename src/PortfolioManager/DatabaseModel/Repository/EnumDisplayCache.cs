using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

/// <summary>
/// An enumeration value with the name shown for it: the Name of its [Display] attribute, or the
/// value's own name when it has none.
/// </summary>
public sealed class EnumDisplayInfo
{
    public EnumDisplayInfo(Enum value, string display, string description)
    {
        Value = value;
        Display = display;
        Description = description;
    }

    public Enum Value { get; }

    public string Display { get; }

    public string Description { get; }
}

/// <summary>
/// The display names of enumeration values, read once per type.
/// </summary>
public static class EnumDisplayCache
{
    private static readonly ConcurrentDictionary<Type, IReadOnlyList<EnumDisplayInfo>> displays =
        new ConcurrentDictionary<Type, IReadOnlyList<EnumDisplayInfo>>();

    public static IReadOnlyList<EnumDisplayInfo> GetTypeDisplays(Type enumType) =>
        displays.GetOrAdd(enumType, type => type.GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(field =>
            {
                var attribute = field.GetCustomAttribute<DisplayAttribute>();
                return new EnumDisplayInfo((Enum)field.GetValue(null), attribute?.GetName() ?? field.Name, attribute?.GetDescription());
            })
            .ToList());

    public static EnumDisplayInfo GetEnumDisplay(Enum value) =>
        GetTypeDisplays(value.GetType()).FirstOrDefault(info => info.Value.Equals(value))
        ?? new EnumDisplayInfo(value, value.ToString(), null);
}
