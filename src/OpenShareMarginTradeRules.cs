using PortfolioManager.DatabaseModel;

/// <summary>
/// Defines the <see cref="OpenShareMarginTradeRules" />
/// </summary>
public sealed class OpenShareMarginTradeRules : OpenMarginTradeValidator<OpenShareMarginTradeObject> {
	/// <summary>
	/// Initializes a new instance of the <see cref="OpenShareMarginTradeRules"/> class.
	/// </summary>
	public OpenShareMarginTradeRules() {
		// The rule set is registered under this name but holds no rules, so validating with it
		// adds no checks.
		RuleSet("RuleSet1", () => {
		});
	}
}
