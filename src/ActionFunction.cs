/*
 * Exposes a two-argument callback as a script function: Invoke hands the callback the receiver and
 * the first argument, then returns the null value.
 */
using System;

internal sealed class ActionFunction : ArgumentFunction {
    private readonly Action<FormulaValue, FormulaValue> action;

    public ActionFunction(FormulaEngine engine, Action<FormulaValue, FormulaValue> action) : base(engine, null, null, false) {
        this.action = action;
    }

    public override FormulaValue Invoke(FormulaValue thisValue, FormulaValue[] args) {
        action(thisValue, ArrayExtensions.GetAt(args, 0));
        return Defaults3.Null;
    }
}
