/*
 * Wraps one immutable value of type T with value equality. Two wrappers are equal when
 * EqualityComparer<T>.Default finds their contents equal, and the hash adds a fixed constant to
 * the content hash, so equal wrappers hash alike.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

  internal sealed class ValueWrapper13<T> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly T value;

    [DebuggerHidden]
    public ValueWrapper13(T value) {
      this.value = value;
    }

    public T Value {
      get { return value; }
    }

    [DebuggerHidden]
    public override bool Equals(object obj) {
      var other = obj as ValueWrapper13<T>;
      if (other == null) return false;
      return EqualityComparer<T>.Default.Equals(value, other.value);
    }

    [DebuggerHidden]
    public override int GetHashCode() {
      return 363950096 + EqualityComparer<T>.Default.GetHashCode(value);
    }

    [DebuggerHidden]
    public override string ToString() {
      // A null value gives a null argument, which string.Format renders as empty text.
      return string.Format(StringResolver.GetString(-997488260), value?.ToString());
    }
  }
