/*
 * Wraps one value as a key. Equality and hash code come from EqualityComparer<T0>.Default applied
 * to that value, so two keys that hold equal values match in dictionaries and sets.
 */
#region
using System;
using System.Collections.Generic;
using System.Diagnostics;
#endregion
internal sealed class TransactionKey<T0>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T0 instanceinhTransactionDateTime;

  [DebuggerHidden]
  public TransactionKey(T0 dayReportBuilder)
  {
    this.instanceinhTransactionDateTime = dayReportBuilder;
  }

  public T0 TransactionDateTime => this.instanceinhTransactionDateTime;

  [DebuggerHidden]
  public override bool Equals(object obj)
  {
    // A null argument, or a key with a different type argument, fails the as-cast and yields
    // false.
    var dayReportBuilder = obj as TransactionKey<T0>;
    if (dayReportBuilder == null)
    {
      return false;
    }
    return EqualityComparer<T0>.Default.Equals(instanceinhTransactionDateTime, dayReportBuilder.instanceinhTransactionDateTime);
  }

  [DebuggerHidden]
  public override int GetHashCode()
  {
    // The fixed seed is added to the value's hash, so equal values still give equal hashes.
    int hashCode = -1981399204;
    hashCode += EqualityComparer<T0>.Default.GetHashCode(instanceinhTransactionDateTime);
    return hashCode;
  }

  [DebuggerHidden]
  public override string ToString()
  {
    // A null value is passed as a null format argument.
    return String.Format(null, StringResolver.GetString(-997486735), new object[] { instanceinhTransactionDateTime?.ToString() });
  }
}
