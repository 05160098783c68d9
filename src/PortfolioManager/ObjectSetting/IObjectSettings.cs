/*
 * Gives typed reads of named settings. Each getter takes a setting property name and returns the
 * value as the asked-for type; the enum getter accepts only value types. The settings are exposed
 * both as an observable list and as a dictionary keyed by string. Editing follows the
 * IEditableObject begin, cancel and end calls, and two methods read settings from, or restore them
 * to, any object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PortfolioManager.ObjectSetting
{
    public interface IObjectSettings : IEditableObject
    {
        string GetStringSettingValue(string settingPropertyName);
        double GetDoubleSettingValue(string settingPropertyName);
        float GetFloatSettingValue(string settingPropertyName);
        int GetIntegerSettingValue(string settingPropertyName);
        bool GetBoolSettingValue(string settingPropertyName);
        DateTime GetDateTimeSettingValue(string settingPropertyName);
        EnumT GetEnumSettingValue<EnumT>(string settingPropertyName) where EnumT : struct;
        PropertyT GetSelectItemSettingValue<PropertyT>(string settingPropertyName);

        void RestoreSettings(object o);
        void ReadSettings(object o);

        ObservableList<ISettingEditable2> Settings { get; }

        Dictionary<string, ISettingEditable2> SettingsDictionary { get; }
    }
}
