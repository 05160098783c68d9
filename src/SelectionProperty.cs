/*
 * Presents a setting whose value is picked from a given set of items, and maps each item to and
 * from a display string. The constructor stores the items and resolves the member name of
 * displayMemberExpression through ReflectionHelper. It passes the getter, setter, default and
 * validator on to the SettingEditor base. SettingPropertyValueAsString reads and writes the base's
 * SettingPropertyValue through the display getter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

public sealed class SelectionProperty<TItem, TRoot> : SettingEditor<TItem, TRoot>, ISettingStringEditable, ISettingEditable2, IEditableObject
{
    private readonly Func<TRoot, string> _displayValueGetter;
    /// <summary>
    /// Enumerated on every string assignment, so a lazy sequence is run again each time.
    /// </summary>
    private readonly IEnumerable<TRoot> _items;

    public SelectionProperty(string changedName, string oldName, string settingName, Func<TItem, TRoot> settingPropertyValueGetter, Action<TItem, TRoot> settingPropertyValueSetter, IEnumerable<TRoot> items, TRoot settingPropertyDefaultValue, Expression<Func<TRoot, object>> displayMemberExpression, Func<TRoot, string> displayValueGetter, Func<TRoot, IReadOnlyDictionary<string, object>, ValidationResult2> itemValidator) : base(changedName, oldName, settingName, settingPropertyValueGetter, settingPropertyValueSetter, settingPropertyDefaultValue, itemValidator)
    {
        _items = items;
        DisplayMember = ReflectionHelper.GetMemberName<TRoot>(displayMemberExpression);
        _displayValueGetter = displayValueGetter;
    }

    public IEnumerable<TRoot> Items
    {
        get
        {
            return _items;
        }
    }

    public string DisplayMember { get; }

    public string SettingPropertyValueAsString
    {
        get
        {
            // A null value reads as an empty string, and assigning an empty string writes
            // default(TRoot), so the two directions round-trip.
            if (SettingPropertyValue != null)
            {
                return _displayValueGetter(SettingPropertyValue);
            }
            return string.Empty;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                SettingPropertyValue = default(TRoot);
                return;
            }
            // The first item whose display string equals value is selected, so later items with
            // the same display string are never chosen. If no item matches, InvalidCastException
            // is thrown and the value is left unchanged.
            foreach (var item in Items)
            {
                if (_displayValueGetter(item) == value)
                {
                    SettingPropertyValue = item;
                    return;
                }
            }
            throw new InvalidCastException(string.Format(StringResolver.GetString(-997544269), value, typeof(TRoot)));
        }
    }
}
