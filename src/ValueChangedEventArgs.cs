using System;

/// <summary>
/// Carries the object whose property changed together with the original property change arguments.
/// </summary>
public sealed class ValueChangedEventArgs : EventArgs
{
  private readonly object value;
  private readonly System.ComponentModel.PropertyChangedEventArgs changedArgs;

  /// <summary>
  /// Neither argument is checked, so Value and GetChangedArgs may return null.
  /// </summary>
  public ValueChangedEventArgs(object owningOfObject, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs) {
    value    = owningOfObject;
    changedArgs = propertyChangedEventArgs;
  }

  public object Value {
    get => value;
  }

  public System.ComponentModel.PropertyChangedEventArgs GetChangedArgs()
  {
    return changedArgs;
  }
}
