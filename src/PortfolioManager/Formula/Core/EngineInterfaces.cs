// IObjectProvider and IPortfolioSource moved here from ModelSourceInterfaces.cs: they are the
// formula engine's, and the engine builds before the rest of that file can.

/// <summary>A script object wrapping a .NET object.</summary>
internal interface IObjectProvider {
	object GetContext();
}

/// <summary>A script object holding a primitive value (a number or boolean object).</summary>
internal interface IPortfolioSource {
	DataKind GetAccountSource();

	FormulaValue GetPositionSummary();
}
