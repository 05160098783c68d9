/*
 * Carries the data of a calculation-context event: an IIndexedSource, an Expression2 and two
 * string-keyed FormulaValue dictionaries, each kept in a private field behind its own get/set
 * method pair, with no checks.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// event data of a calculation context
/// </summary>
internal sealed class CalculationContextArgs : EventArgs
{
    private IIndexedSource _Primary;
    private Expression2 _Secondary;
    /// <summary>
    /// Each setter stores the given dictionary itself, so changes made through a getter's result
    /// reach every holder of these args.
    /// </summary>
    private Dictionary<string, FormulaValue> _ForwardLookup;
    private Dictionary<string, FormulaValue> _ReverseLookup;

    public IIndexedSource GetPrimary() => _Primary;

    public void SetPrimary(IIndexedSource value)
    {
        _Primary = value;
    }

    public Expression2 GetSecondary() => _Secondary;

    public void SetSecondary(Expression2 value)
    {
        _Secondary = value;
    }

    public Dictionary<string, FormulaValue> GetForwardLookup() => _ForwardLookup;

    public void SetForwardLookup(Dictionary<string, FormulaValue> value)
    {
        _ForwardLookup = value;
    }

    public Dictionary<string, FormulaValue> GetReverseLookup() => _ReverseLookup;

    public void SetReverseLookup(Dictionary<string, FormulaValue> value)
    {
        _ReverseLookup = value;
    }
}
