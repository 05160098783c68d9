/*
 * Adapts an enum-typed setting so it can be edited as text and reports which enum type it holds.
 */
using System;
using System.ComponentModel;

public sealed class EnumSettingProperty<TSource, TEnum> : SettingEditor<TSource, TEnum>, ISettingStringEditable, ISettingEditable2, IEditableObject
    where TEnum : struct
{
    public EnumSettingProperty(string title, string description, string propertyName, Func<TSource, TEnum> getter, Action<TSource, TEnum> setter, TEnum initialValue, Func<TEnum, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, validator)
    {
    }

    public string SettingPropertyValueAsString
    {
        get
        {
            // Gives the enum member name, or the number for a value with no name.
            return SettingPropertyValue.ToString();
        }
        set
        {
            TEnum parsed;
            // TryParse also accepts numeric strings, which can produce values that are not defined
            // members.
            if (Enum.TryParse<TEnum>(value, out parsed))
            {
                SettingPropertyValue = parsed;
                return;
            }
            // Text that does not parse leaves the current value unchanged and throws
            // InvalidCastException with the text and the enum type.
            throw new InvalidCastException(string.Format(StringResolver.GetString(-997544422), value, typeof(TEnum)));
        }
    }

    public Type EnumType
    {
        get
        {
            return typeof(TEnum);
        }
    }
}
