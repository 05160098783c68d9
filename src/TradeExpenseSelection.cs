using System;
using System.Collections.Generic;

/// <summary>
/// Wraps a selected trade expense object.
/// </summary>
/// <typeparam name="TExpenseEntry">The type of the expense entry.</typeparam>
internal sealed class TradeExpenseSelection<TExpenseEntry>
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TExpenseEntry selectedTradeExpenseObject;
    /// <summary>
    /// Initializes a new instance of the <see cref="TradeExpenseSelection{TExpenseEntry}"/> class.
    /// </summary>
    /// <param name="object">The trade expense object.</param>
    [global::System.Diagnostics.DebuggerHidden]
    public TradeExpenseSelection(TExpenseEntry @object)
    {
        selectedTradeExpenseObject = @object;
    }

    public TExpenseEntry SelectedTradeExpenseObject
    {
        get { return selectedTradeExpenseObject; }
    }
    /// <summary>
    /// Returns a value indicating whether this selection equals another selection.
    /// </summary>
    /// <param name="object">Another selection to compare with.</param>
    /// <returns>
    /// true if the specified <see cref="object"/> is equal to this object.
    /// </returns>
    [global::System.Diagnostics.DebuggerHidden]
    public override bool Equals(object @object)
    {
        // The default comparer handles a null wrapped value, so two selections that both wrap null
        // are equal.
        return @object is TradeExpenseSelection<TExpenseEntry> other
            && EqualityComparer<TExpenseEntry>.Default.Equals(selectedTradeExpenseObject, other.selectedTradeExpenseObject);
    }
    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>
    /// A 32-bit signed integer that is the hash code for this instance.
    /// </returns>
    [global::System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // The constant offsets the hash from the other wrapper types. A wrapped null gives a hash
        // of 0 from the default comparer, so the result is the constant itself.
        return 957926595 + EqualityComparer<TExpenseEntry>.Default.GetHashCode(selectedTradeExpenseObject);
    }

    /// <summary>
    /// Converts the value of this instance to its equivalent string representation.
    /// </summary>
    /// <returns>
    /// A string that represents the value of this instance.
    /// </returns>
    [global::System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // A null wrapped value is formatted as an empty argument instead of throwing.
        return string.Format(StringResolver.GetString(-997489019), selectedTradeExpenseObject?.ToString());
    }
}
