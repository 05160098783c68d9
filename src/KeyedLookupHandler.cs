/*
 * Edits a string setting whose validator first rejects values longer than 256 characters and only
 * then defers to the caller's validator.
 */
#region
using System;
using System.Collections.Generic;
using System.ComponentModel;
#endregion
public sealed class KeyedLookupHandler<T0> :
  SettingEditor<T0, string>,
  ISettingText,
  ISettingEditable2,
  IEditableObject
{
  public KeyedLookupHandler(string title, string description, string propertyName, Func<T0, string> getter, Action<T0, string> setter, string initialValue, Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> validator)
    : base(title, description, propertyName, getter, setter, initialValue, WithLengthLimit(validator))
  {
  }

  private static Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> WithLengthLimit(Func<string, IReadOnlyDictionary<string, object>, ValidationResult2> inner)
  {
    return (value, context) =>
    {
      // For example, a 257-character value returns the error result without calling inner, while
      // exactly 256 characters passes through. A null value throws when Length is read.
      if (value.Length > 256)
      {
        return new ValidationResult2(StringResolver.GetString(-997544070));
      }
      return inner(value, context);
    };
  }
}
