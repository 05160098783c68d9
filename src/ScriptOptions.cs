/*
 * Holds eight independent setting fields in a mutable bag, and defines a file-path setting editor
 * whose validator checks the path before it calls a validator supplied by the caller.
 * FilePathProperty hands the wrapped validator to the SettingEditor base when it is constructed.
 * That validator runs the PathValidator check first, then the file-existence check, and then the
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

/// <summary>
/// Each field has a plain Get/Set pair with no checks, so any int or bool is stored as given.
/// Fields start at zero and false, and no setter affects another field.
/// </summary>
public sealed class StateBag
{
    private int _offset;
    private bool _isEnabled;
    private int _limit;
    private bool _isLocked;
    private int _depth;
    private bool _isHidden;
    private int _width;
    private bool _isFixed;

    public int GetOffset()
    {
        return _offset;
    }

    public void SetOffset(int value)
    {
        _offset = value;
    }

    public bool GetIsEnabled()
    {
        return _isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        _isEnabled = value;
    }

    public int GetLimit()
    {
        return _limit;
    }

    public void SetLimit(int value)
    {
        _limit = value;
    }

    public bool GetIsLocked()
    {
        return _isLocked;
    }

    public void SetIsLocked(bool value)
    {
        _isLocked = value;
    }

    public int GetDepth()
    {
        return _depth;
    }

    public void SetDepth(int value)
    {
        _depth = value;
    }

    public bool GetIsHidden()
    {
        return _isHidden;
    }

    public void SetIsHidden(bool value)
    {
        _isHidden = value;
    }

    public int GetWidth()
    {
        return _width;
    }

    public void SetWidth(int value)
    {
        _width = value;
    }

    public bool GetIsFixed()
    {
        return _isFixed;
    }

    public void SetIsFixed(bool value)
    {
        _isFixed = value;
    }
}

public sealed class FilePathProperty<T0> : SettingEditor<T0, string>, IStringSetting2, ISettingEditable2, IEditableObject
{
    public FilePathProperty(string title, string description, string propertyName, Func<T0, string> getter, Action<T0, string> setter, string initialValue, Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
        : base(title, description, propertyName, getter, setter, initialValue, CreatePathValidator(validator))
    {
    }

    /// <summary>
    /// Wraps fallbackValidator so that it runs only when the path passes PathValidator and names an
    /// existing file. A failure at either step returns its own ValidationResult2 and skips the
    /// fallback.
    /// </summary>
    private static Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> CreatePathValidator(Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> fallbackValidator)
    {
        var validator = new Func<string, IReadOnlyDictionary<string, object>, ValidationResult2>((path, context) =>
        {
            var failure = PathValidator.ValidatePath(path);
            if (failure.HasValue())
            {
                // A failure carries either a message or an exception, and the exception's ToString
                // becomes the message. Any other kind throws InvalidEnumException instead of
                // returning a result.
                if (failure.Value.GetKind() == ValidationFailureKind.ErrorMessage)
                {
                    return new ValidationResult2(failure.Value.ErrorMessage);
                }
                if (failure.Value.GetKind() == ValidationFailureKind.Exception)
                {
                    return new ValidationResult2(failure.Value.Exception.ToString());
                }
                throw new InvalidEnumException(failure.Value.GetKind(), StringResolver.GetString(-997544365));
            }

            // File.Exists returns false for directories, for null or empty paths and for paths the
            // process cannot access, so all of these are rejected here.
            if (!File.Exists(path))
            {
                return new ValidationResult2(StringResolver.GetString(-997544232));
            }

            return fallbackValidator(path, context);
        });

        return validator;
    }
}
