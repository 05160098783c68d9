using PortfolioManager.DatabaseModel;

/// <summary>
/// Base of the rules of a closing trade object, run by CloseTradeBaseObjectValidator.
/// </summary>
public abstract class CloseTradeRules<T> : ValidatorBase3<T> where T : CloseTradeBaseObject
{
}
