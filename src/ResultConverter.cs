/// <summary>
/// Formula function that ignores its target and arguments and returns Defaults2.Undefined.
/// </summary>
internal sealed class ResultConverter : ArgumentFunction {
	public ResultConverter(FormulaEngine engine) : base(engine, null, null, false) {
	}

	public override FormulaValue Invoke(FormulaValue target, FormulaValue[] arguments) {
		return Defaults2.Undefined;
	}
}
