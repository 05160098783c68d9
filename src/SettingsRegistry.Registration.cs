using System;
using System.Collections.Generic;
using System.Linq.Expressions;

public sealed partial class SettingsRegistry<T>
{
    /// <summary>
    /// Registers the int property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddIntegerSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T,int> getter, Action<T,int> setter, int defaultValue)
    {
        // Registering without a validator uses one that accepts every value, and the same holds
        // for every short overload below.
        AddIntegerSetting(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the int property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddIntegerSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, int> getter, Action<T, int> setter, int defaultValue, Func<int, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        // The validator receives the new value and a read-only dictionary keyed by string with
        // object values, so a rule can look at other entries.
        ISettingEditable2 setting = new IntegerObjectSettingsItem<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        // Dictionary.Add throws ArgumentException on a duplicate settingKey; this happens before
        // Settings.Add, so a rejected setting never reaches the ordered list.
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }


    /// <summary>
    /// Registers the string property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddStringSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, string> getter, Action<T,string> setter, string defaultValue)
    {
        AddStringSetting(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the string property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddStringSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, string> getter, Action<T, string> setter, string defaultValue, Func<string, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        // The string getter reads values stored by this type, so GetStringSettingValue only works
        // for keys registered here, not for keys from AddStringSettingWithCheck or
        // AddStringSettingWithRule.
        ISettingEditable2 setting = new KeyedLookupHandler<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }

    /// <summary>
    /// Registers the bool property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
    public void AddBooleanSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, bool> getter, Action<T, bool> setter, bool defaultValue)
    {
        AddBooleanSetting(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }


    /// <summary>
    /// Registers the bool property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddBooleanSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, bool> getter, Action<T, bool> setter, bool defaultValue, Func<bool, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        ISettingEditable2 setting = new BoolObjectSettingsItem<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }

    /// <summary>
    /// Registers the double property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddDoubleSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, double> getter, Action<T, double> setter, double defaultValue)
    {
        AddDoubleSetting(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the double property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddDoubleSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, double> getter, Action<T, double> setter, double defaultValue, Func<double, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        ISettingEditable2 setting = new DoubleObjectSettingsItem<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }

    /// <summary>
    /// Registers the float property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddFloatSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, float> getter, Action<T,float> setter, float defaultValue)
    {
        AddFloatSetting(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the float property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddFloatSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, float> getter, Action<T, float> setter, float defaultValue, Func<float, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        ISettingEditable2 setting = new FloatObjectSettingsItem<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }

    /// <summary>
    /// Registers the date time property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddDateTimeSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, DateTime> getter, Action<T, DateTime> setter, DateTime defaultValue)
    {
        AddDateTimeSetting(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the date time property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddDateTimeSetting(string settingRegistrationKey, string settingName, string settingKey, Func<T, DateTime> getter, Action<T, DateTime> setter, DateTime defaultValue, Func<DateTime, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        ISettingEditable2 setting = new DateTimeObjectSettingsItem<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }


    /// <summary>
    /// Registers the enum property.
    /// </summary>
    /// <typeparam name="EnumPropertyT">The type of the enum property t.</typeparam>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddEnumSetting<EnumPropertyT>(string settingRegistrationKey, string settingName, string settingKey, Func<T, EnumPropertyT> getter, Action<T, EnumPropertyT> setter, EnumPropertyT defaultValue) where EnumPropertyT : struct
    {
        AddEnumSetting(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a,b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the enum property.
    /// </summary>
    /// <typeparam name="EnumPropertyT">The type of the enum property t.</typeparam>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddEnumSetting<EnumPropertyT>(string settingRegistrationKey, string settingName, string settingKey, Func<T, EnumPropertyT> getter, Action<T, EnumPropertyT> setter, EnumPropertyT defaultValue, Func<EnumPropertyT, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates) where EnumPropertyT : struct
    {
        // The validator is wrapped in a new lambda that calls it, so the setting holds the wrapper
        // and not the delegate passed in.
        ISettingEditable2 setting = new EnumSettingProperty<T, EnumPropertyT>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (propertyValue, allUpdateValues) => ReturnAllUserUpdates(propertyValue, allUpdateValues));
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }

    /// <summary>
    /// Registers the checked string property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddStringSettingWithCheck(string settingRegistrationKey, string settingName, string settingKey, Func<T, string> getter, Action<T, string> setter, string defaultValue)
    {
        AddStringSettingWithCheck(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the checked string property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddStringSettingWithCheck(string settingRegistrationKey, string settingName, string settingKey, Func<T, string> getter, Action<T, string> setter, string defaultValue, Func<string, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        // This string setting uses a different item type than AddStringSetting, so
        // GetStringSettingValue fails its cast for this key.
        ISettingEditable2 setting = new DirectoryPathValidator<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }

    /// <summary>
    /// Registers the ruled string property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    public void AddStringSettingWithRule(string settingRegistrationKey, string settingName, string settingKey, Func<T, string> getter, Action<T, string> setter, string defaultValue)
    {
        AddStringSettingWithRule(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, (a, b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the ruled string property.
    /// </summary>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddStringSettingWithRule(string settingRegistrationKey, string settingName, string settingKey, Func<T, string> getter, Action<T, string> setter, string defaultValue, Func<string, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        // Like AddStringSettingWithCheck, this key cannot be read with GetStringSettingValue
        // because the stored item is another type.
        ISettingEditable2 setting = new FilePathProperty<T>(settingRegistrationKey, settingName, settingKey, getter, setter, defaultValue, ReturnAllUserUpdates);
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }

    /// <summary>
    /// Registers the select item property.
    /// </summary>
    /// <typeparam name="PropertyT">The type of the property t.</typeparam>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="selectableValues">The selectable values.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="orderExpression">The order expression.</param>
    /// <param name="nameExpression">The name expression.</param>
    public void AddSelectItemSetting<PropertyT>(string settingRegistrationKey, string settingName, string settingKey,
        Func<T, PropertyT> getter, Action<T, PropertyT> setter, IEnumerable<PropertyT> selectableValues,
        PropertyT defaultValue,
        Expression<Func<PropertyT, object>> orderExpression, 
        Func<PropertyT, string> nameExpression)
    {
        // orderExpression is an expression tree rather than a delegate, so it can be inspected as
        // well as compiled; nameExpression is a plain delegate that gives display text.
        AddSelectItemSetting(settingRegistrationKey, settingName, settingKey, getter, setter, selectableValues, defaultValue, orderExpression, nameExpression, (a,b) => ValidationResult2.CreateEmpty());
    }

    /// <summary>
    /// Registers the select item property.
    /// </summary>
    /// <typeparam name="PropertyT">The type of the property t.</typeparam>
    /// <param name="settingRegistrationKey">The setting registration key.</param>
    /// <param name="settingName">Name of the setting.</param>
    /// <param name="settingKey">The setting key.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="selectableValues">The selectable values.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="orderExpression">The order expression.</param>
    /// <param name="nameExpression">The name expression.</param>
    /// <param name="ReturnAllUserUpdates">The return all user updates.</param>
    public void AddSelectItemSetting<PropertyT>(string settingRegistrationKey, string settingName, string settingKey,
        Func<T, PropertyT> getter, Action<T, PropertyT> setter, IEnumerable<PropertyT> selectableValues,
        PropertyT defaultValue,
        Expression<Func<PropertyT, object>> orderExpression, 
        Func<PropertyT, string> nameExpression,
        Func<PropertyT, System.Collections.Generic.IReadOnlyDictionary<string, object>, ValidationResult2> ReturnAllUserUpdates)
    {
        ISettingEditable2 setting = new SelectionProperty<T, PropertyT>(settingRegistrationKey, settingName, settingKey, 
                                                                     getter, setter, selectableValues, 
                                                                     defaultValue, orderExpression, nameExpression, ReturnAllUserUpdates);

        // Registration order matches the other Add methods: the dictionary first, so a duplicate
        // key throws before the list changes.
        SettingsDictionary.Add(settingKey, setting);
        Settings.Add(setting);
    }
}
