using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Immutable wrapper whose equality and hash follow the wrapped value.
/// </summary>
internal sealed class ValueHolder40<T0> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T0 value;
  [DebuggerHidden]
  public ValueHolder40(T0 designDeviceType) {
    value = designDeviceType;
  }
  public T0 Value {
    get => value;
  }
  [DebuggerHidden]
  public override bool Equals(object obj) {
    // Only another holder with the same type argument can be equal; a null value equals another
    // null value.
    var other = obj as ValueHolder40<T0>;
    return other == null
      ? false
      : EqualityComparer<T0>.Default.Equals(value, other.value);
  }
  [DebuggerHidden]
  public override int GetHashCode() => 793092731 + EqualityComparer<T0>.Default.GetHashCode(value);
  [DebuggerHidden]
  public override string ToString() {
    // A null value is formatted as an empty placeholder argument instead of throwing.
    return string.Format(null, StringResolver.GetString(-997484556), new object[1] {value?.ToString()});
  }
}
