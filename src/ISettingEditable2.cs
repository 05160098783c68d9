using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// A registered setting as the settings collection and its validator see it: its labels, its
/// current value, the check against the values of all settings, and the copy to and from the
/// object that holds the setting; edits of all settings are begun, ended or cancelled together.
/// </summary>
public interface ISettingEditable2 : IEditableObject
{
    string Title { get; }

    string Description { get; }

    string SettingPropertyName { get; }

    object SettingPropertyValueAsObject { get; }

    ValidationResult2 Validate(IReadOnlyDictionary<string, object> values);

    void ApplyValue(object target);

    void SetValueFromObject(object target);
}
