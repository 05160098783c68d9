using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ObjectSetting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

/// <summary>
/// Base settings class
/// </summary>
public sealed partial class SettingsRegistry<T> : IObjectSettings, IEditableObject
{
    /// <summary>
    /// Initializes new instance of SettingsRegistry
    /// </summary>
    public SettingsRegistry()
    {
        // Settings keeps registration order for the loops below, while SettingsDictionary gives
        // lookup by setting key; every Add method fills both, so they always hold the same items.
        Settings = new ObservableList<ISettingEditable2>();
        SettingsDictionary = new Dictionary<string, ISettingEditable2>();
    }

    /// <summary>
    /// Returns string setting Value
    /// </summary>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public string GetStringSettingValue(string settingKey)
    {
        // Each getter casts the stored item to one concrete type, so the key must have been
        // registered with the matching Add method. A missing key throws KeyNotFoundException and a
        // key of another type throws InvalidCastException.
        return ((KeyedLookupHandler<T>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }

    /// <summary>
    /// Returns double setting Value
    /// </summary>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public double GetDoubleSettingValue(string settingKey)
    {
        return ((DoubleObjectSettingsItem<T>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }

    /// <summary>
    /// Returns float setting Value
    /// </summary>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public float GetFloatSettingValue(string settingKey)
    {
        return ((FloatObjectSettingsItem<T>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }

    /// <summary>
    /// Returns integer setting Value
    /// </summary>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public int GetIntegerSettingValue(string settingKey)
    {
        return ((IntegerObjectSettingsItem<T>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }

    /// <summary>
    /// Returns bool setting Value
    /// </summary>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public bool GetBoolSettingValue(string settingKey)
    {
        return ((BoolObjectSettingsItem<T>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }

    /// <summary>
    /// Returns DateTime setting Value
    /// </summary>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public DateTime GetDateTimeSettingValue(string settingKey)
    {
        return ((DateTimeObjectSettingsItem<T>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }

    /// <summary>
    /// Returns enum Value
    /// </summary>
    /// <typeparam name="TEnum">Enum type</typeparam>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public TEnum GetEnumSettingValue<TEnum>(string settingKey) where TEnum : struct
    {
        // TEnum must be the same type the setting was registered with; an enum with the same
        // values but another type fails the cast.
        return ((EnumSettingProperty<T, TEnum>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }


    /// <summary>
    /// Gets selectable item value
    /// </summary>
    /// <typeparam name="PropertyT">Value type</typeparam>
    /// <param name="settingKey">Setting key</param>
    /// <returns></returns>
    public PropertyT GetSelectItemSettingValue<PropertyT>(string settingKey)
    {
        // PropertyT must match the type given to AddSelectItemSetting exactly, because a generic
        // class with another type argument is a different type and the cast fails.
        return ((SelectionProperty<T, PropertyT>)SettingsDictionary[settingKey]).SettingPropertyValue;
    }

    /// <summary>
    /// Pushes every stored value onto obj in registration order, so a setter that depends on
    /// another setting sees it only if that setting was registered earlier.
    /// </summary>
    public void RestoreSettings(object obj)
    {
        foreach (var setting in Settings)
            setting.ApplyValue(obj);
    }

    /// <summary>
    /// Reverse of RestoreSettings: pulls each value from obj into the settings, in registration
    /// order.
    /// </summary>
    public void ReadSettings(object obj)
    {
        foreach (var setting in Settings)
            setting.SetValueFromObject(obj);
    }

    /// <summary>
    /// Settings dictionary key: setting key  value: setting
    /// </summary>
    public Dictionary<string, ISettingEditable2> SettingsDictionary { get; }

    /// <summary>
    /// Settings
    /// </summary>
    public ObservableList<ISettingEditable2> Settings { get; }

    /// <summary>
    /// Edit calls are passed to every setting, so a cancel or commit always covers the whole
    /// registry, not single items.
    /// </summary>
    public void BeginEdit()
    {
        foreach (var setting in Settings)
        {
            setting.BeginEdit();
        }
    }

    public void CancelEdit()
    {
        foreach (var setting in Settings)
        {
            setting.CancelEdit();
        }
    }

    public void EndEdit()
    {
        foreach (var setting in Settings)
        {
            setting.EndEdit();
        }
    }
}
