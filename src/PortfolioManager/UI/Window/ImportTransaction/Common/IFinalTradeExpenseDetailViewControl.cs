/*
 * Exposes the final imported trade expense shown by a detail view, with its currency view model,
 * entry state and change notifications.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.ImportTransaction.Common
{
    public interface IFinalTradeExpenseDetailViewControl : INotifyPropertyChanged
    {
        TradeExpense TradeExpense { get; }

        TradeCurrencyViewModel CurrencyState { get; }

        TradeEntryState UserInterfaceState { get; }
    }
}
