using System;

/// <summary>
/// Wraps one value with value-based equality, so two selections of the same dividend compare equal
/// and hash alike.
/// </summary>
internal sealed class DividendSelection<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T selectedDividendObject;

    [System.Diagnostics.DebuggerHidden]
    public DividendSelection(T a)
    {
        selectedDividendObject = a;
    }

    public T SelectedDividendObject { get { return selectedDividendObject; } }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object a)
    {
        DividendSelection<T> newItem = a as DividendSelection<T>;
        if(newItem == null) 
        {
            return false;
        }
        // Uses the default comparer, so a null selection on both sides counts as equal.
        return System.Collections.Generic.EqualityComparer<T>.Default.Equals(selectedDividendObject, newItem.selectedDividendObject);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int a = -1840498340;
        System.Collections.Generic.EqualityComparer<T> b = System.Collections.Generic.EqualityComparer<T>.Default;
        // The fixed seed is added to the value's hash; with unchecked arithmetic the sum wraps and
        // never throws.
        return a + b.GetHashCode(this.selectedDividendObject);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        T a = selectedDividendObject;
        // A null selection prints as an empty placeholder in the output.
        string b = a != null ? a.ToString() : null;
        return string.Format(null, "currentItem: {0}", new object[] { b });
    }
}
