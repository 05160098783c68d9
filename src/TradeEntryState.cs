/*
 * Holds one trade interface state and one trade expense interface state. Both are created with the
 * object and exposed read-only, so every caller shares the same two instances.
 */
using PortfolioManager.UI.Window.Trade.Entry.Common.CurrencyConversion;

public sealed class TradeEntryState
{
    private readonly TradeUserInterfaceState _tradeUserInterfaceState;
    private readonly TradeExpenseUserInterfaceState _tradeExpenseUserInterfaceState;

    public TradeEntryState() {
        _tradeUserInterfaceState = new TradeUserInterfaceState();
        _tradeExpenseUserInterfaceState = new TradeExpenseUserInterfaceState();
    }

    public TradeUserInterfaceState TradeUserInterfaceState => _tradeUserInterfaceState;

    public TradeExpenseUserInterfaceState TradeExpenseUserInterfaceState => _tradeExpenseUserInterfaceState;
}
