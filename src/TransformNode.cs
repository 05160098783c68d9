/*
 * A formula node that applies the supplied function to its single argument and ignores the
 * argument array; its base receives null, null and false.
 */
using System;

internal sealed class TransformNode : ArgumentFunction
{
	private readonly Func<FormulaValue, FormulaValue> transform;

	public TransformNode(FormulaEngine engine, Func<FormulaValue, FormulaValue> transform) : base(engine, null, null, false)
	{
		this.transform = transform;
	}

	public override FormulaValue Invoke(FormulaValue argument, FormulaValue[] arguments)
	{
		return this.transform(argument);
	}
}
