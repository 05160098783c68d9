using System.ComponentModel;

/// <summary>
/// A setting whose value can also be read and written as text.
/// </summary>
public interface ISettingStringEditable : ISettingEditable2, IEditableObject
{
    string SettingPropertyValueAsString { get; set; }
}
