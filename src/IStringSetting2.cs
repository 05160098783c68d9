/*
 * Editable setting holding a string value, with begin, end and cancel editing.
 */
using System.ComponentModel;

public interface IStringSetting2 : ISettingEditable2, IEditableObject
{
    string SettingPropertyValue { get; set; }
}
