/*
 * Is the base contract of the trade entry windows. It exposes the window as a SessionWindowBase,
 * the trade as an ITradeObject, the selected expense and the expense repository. It also carries
 * the selected instrument formula and the output formulas, both settable, and the currency and
 * entry state.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System.ComponentModel;
using Views;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    public interface ITradeWindow : INotifyPropertyChanged
    {

        SessionWindowBase This { get; }

        ITradeObject TradeObject { get; }

        TradeExpenseObject SelectedTradeExpenseObject { get; }

        IObjectRepository<TradeExpenseObject> TradeExpensesSession { get; }


        InstrumentFormulaObject SelectedInstrumentFormulaObject { get; set; }

        OutputFieldFormulasList OutputFieldFormulas { get; set; }

        TradeCurrencyViewModel CurrencyState { get; }
       
        TradeEntryState UserInterfaceState { get; }
    }
}
