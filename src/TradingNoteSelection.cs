using System;
using System.Collections.Generic;

/// <summary>
/// Wraps a selected trading note object.
/// </summary>
/// <typeparam name="TExpenseEntry">The type of the expense entry.</typeparam>
internal sealed class TradingNoteSelection<TExpenseEntry>
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TExpenseEntry selectedTradingNoteObject;

    /// <summary>
    /// Initializes a new instance of the <see cref="TradingNoteSelection{TExpenseEntry}"/> class.
    /// </summary>
    /// <param name="object">The trading note object.</param>
    [global::System.Diagnostics.DebuggerHidden]
    public TradingNoteSelection(TExpenseEntry @object)
    {
        selectedTradingNoteObject = @object;
    }

    public TExpenseEntry SelectedTradingNoteObject
    {
        get
        {
            return selectedTradingNoteObject;
        }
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
        // Only another wrapper of the same generic type can be equal. The wrapped values are then
        // compared with the default comparer, which treats null as equal to null.
        return @object is TradingNoteSelection<TExpenseEntry> other && EqualityComparer<TExpenseEntry>.Default.Equals(selectedTradingNoteObject, other.selectedTradingNoteObject);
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
        // A wrapped null gives a hash equal to the constant, because the default comparer hashes
        // null as 0.
        return 1491432300 + EqualityComparer<TExpenseEntry>.Default.GetHashCode(selectedTradingNoteObject);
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
        // The null-conditional call keeps a null wrapped value from throwing while the text is
        // formatted.
        return string.Format(StringResolver.GetString(-997488816), selectedTradingNoteObject?.ToString());
    }
}
