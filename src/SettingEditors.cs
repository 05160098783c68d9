using System;
using System.Collections.Generic;
using System.ComponentModel;

// The typed setting editors that SettingsRegistry<T> registers: each holds one value of its type,
// read from and written to the settings object through the getter and setter it was given.

public sealed class IntegerObjectSettingsItem<T> : SettingEditor<T, int>, ISettingEditable2, IEditableObject
{
    public IntegerObjectSettingsItem(string title, string description, string propertyName, Func<T, int> getter, Action<T, int> setter, int initialValue, Func<int, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, validator)
    {
    }
}

public sealed class BoolObjectSettingsItem<T> : SettingEditor<T, bool>, ISettingEditable2, IEditableObject
{
    public BoolObjectSettingsItem(string title, string description, string propertyName, Func<T, bool> getter, Action<T, bool> setter, bool initialValue, Func<bool, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, validator)
    {
    }
}

public sealed class DoubleObjectSettingsItem<T> : SettingEditor<T, double>, ISettingDouble, ISettingEditable2, IEditableObject
{
    public DoubleObjectSettingsItem(string title, string description, string propertyName, Func<T, double> getter, Action<T, double> setter, double initialValue, Func<double, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, validator)
    {
    }
}

public sealed class FloatObjectSettingsItem<T> : SettingEditor<T, float>, IFloatSetting, ISettingEditable2, IEditableObject
{
    public FloatObjectSettingsItem(string title, string description, string propertyName, Func<T, float> getter, Action<T, float> setter, float initialValue, Func<float, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, validator)
    {
    }
}

public sealed class DateTimeObjectSettingsItem<T> : SettingEditor<T, DateTime>, ISettingDateTime, ISettingEditable2, IEditableObject
{
    public DateTimeObjectSettingsItem(string title, string description, string propertyName, Func<T, DateTime> getter, Action<T, DateTime> setter, DateTime initialValue, Func<DateTime, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, validator)
    {
    }
}

/// <summary>
/// A text setting holding a directory path: a path the PathValidator rejects fails before the
/// given validator is asked.
/// </summary>
public sealed class DirectoryPathValidator<T> : SettingEditor<T, string>, ISettingText, ISettingEditable2, IEditableObject
{
    public DirectoryPathValidator(string title, string description, string propertyName, Func<T, string> getter, Action<T, string> setter, string initialValue, Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, CreatePathValidator(validator))
    {
    }

    private static Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> CreatePathValidator(Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> fallbackValidator)
    {
        return (path, context) =>
        {
            var failure = PathValidator.ValidatePath(path);
            if (failure.HasValue())
            {
                return new ValidationResult2(failure.Value.GetKind() == ValidationFailureKind.Exception ? failure.Value.Exception.ToString() : failure.Value.ErrorMessage);
            }
            return fallbackValidator(path, context);
        };
    }
}
