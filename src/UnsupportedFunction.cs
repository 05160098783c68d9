/// <summary>
/// A non-extensible function with a single fixed entry; every call to Invoke throws a validation
/// error carrying the engine's type error, whatever the target or arguments.
/// </summary>
internal sealed class UnsupportedFunction : ArgumentFunction
{
	public UnsupportedFunction(FormulaEngine engine) : base(engine, new string[0], engine.RootScope, false)
	{
		SetExtensible(false);
		TrySetEntry(StringResolver.GetString(-997473114), new BindingBase(0, new bool?(false), new bool?(false), new bool?(false)), false);
	}

	public override FormulaValue Invoke(FormulaValue target, FormulaValue[] arguments)
	{
		throw new ValidationFailedException(GetEngine().GetTypeError());
	}
}
