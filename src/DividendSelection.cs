/*
 * Wraps one value of type T with value equality, so two wrappers are equal when their contents are
 * equal under T's default comparer. Debugger attributes hide the field and skip the members when
 * stepping.
 */
using System;

internal sealed class DividendSelection<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T selectedDividendObject;

    [System.Diagnostics.DebuggerHidden]
    public DividendSelection(T selectedDividendObject)
    {
        this.selectedDividendObject = selectedDividendObject;
    }

    public T SelectedDividendObject { get { return selectedDividendObject; } }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // A wrapper of a different T, or any other type, fails this cast and compares unequal.
        DividendSelection<T> newItem = obj as DividendSelection<T>;
        if(newItem == null) 
        {
            return false;
        }
        // The default comparer treats two null values as equal.
        return System.Collections.Generic.EqualityComparer<T>.Default.Equals(selectedDividendObject, newItem.selectedDividendObject);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int seed = -1840498340;
        System.Collections.Generic.EqualityComparer<T> comparer = System.Collections.Generic.EqualityComparer<T>.Default;
        // The default comparer hashes null as 0, so a null value hashes to the seed itself.
        return seed + comparer.GetHashCode(this.selectedDividendObject);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // A null value is formatted as empty text, giving "currentItem: ".
        string text = selectedDividendObject != null ? selectedDividendObject.ToString() : null;
        return string.Format(null, "currentItem: {0}", new object[] { text });
    }
}
