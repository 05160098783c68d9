/*
 * Holds one trade state and one trade expense state for currency conversion during trade entry,
 * exposed read-only for binding.
 */
using PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion;
using PortfolioManager.Util.Binding;

public sealed class TradeCurrencyViewModel : SimpleBindableObject
{
	private readonly TradeState tradeState;
	private readonly TradeExpenseState tradeExpenseState;

	/// <summary>
	/// Both states are created once here and never replaced, so bindings to the two properties stay
	/// attached to the same objects.
	/// </summary>
	public TradeCurrencyViewModel()
	{
		this.tradeState = new PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion.TradeState();
		this.tradeExpenseState = new PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion.TradeExpenseState();
	}

	public TradeState TradeState
	{
		get { return this.tradeState; }
	}

	public TradeExpenseState TradeExpenseState
	{
		get { return this.tradeExpenseState; }
	}
}
