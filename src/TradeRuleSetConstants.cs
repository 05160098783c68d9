/// <summary>
/// Names of the rule sets of the trade validators; a rule set is named after the member
/// (nameof).
/// </summary>
public static class TradeRuleSetConstants
{
    public const string OpenForexTradeValidity = nameof(OpenForexTradeValidity);
}
