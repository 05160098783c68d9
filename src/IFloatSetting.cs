/*
 * Editable setting holding a float value, with begin, end and cancel editing.
 */
using System.ComponentModel;

public interface IFloatSetting : ISettingEditable2, IEditableObject
{
    float SettingPropertyValue { get; set; }
}
