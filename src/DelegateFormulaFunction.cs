/*
 * Adapts a plain delegate into a callable formula function. The constructor attaches the engine's
 * function prototype and declares one parameter with the given count. Invoke passes context and
 * arguments straight to the delegate.
 */
using System;

internal sealed class DelegateFormulaFunction : ArgumentFunction
{
	private readonly Func<FormulaValue, FormulaValue[], FormulaValue> function;

	public DelegateFormulaFunction(FormulaEngine engine, Func<FormulaValue, FormulaValue[], FormulaValue> function, int argumentCount = 0)
		: base(engine, null, null, false)
	{
		this.function = function;
		SetPrototype(engine.GetFunctionConstructor().GetPrototypeObject());
		AddParameter(StringResolver.GetString(-997473114), argumentCount, false, false, false);
		SetExtensible(true);
	}

	public override FormulaValue Invoke(FormulaValue context, FormulaValue[] arguments)
	{
		try
		{
			return function(context, arguments);
		}
		catch (InvalidCastException)
		{
			// A cast failure inside the delegate is reported as the engine's type error, wrapped
			// in a ValidationFailedException.
			throw new ValidationFailedException(GetEngine().GetTypeError());
		}
	}
}
