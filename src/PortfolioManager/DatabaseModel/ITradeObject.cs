/*
 * Describes the shape shared by trade records of any instrument, and raises property change
 * notifications so bound views update. Its instrument and buy/sell kind are read-only, while its
 * user, ticker, account, conversion rate and time can be reassigned. The expense list has no
 * setter, so callers use the list they are given.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PortfolioManager.DatabaseModel
{
    public interface ITradeObject: INotifyPropertyChanged
    {
        InstrumentType InstrumentType { get; }

        TradeTransactionType TradeTransactionType { get; }

        UserObject UserObject { get; set; }
        
        TickerBaseObject TickerBaseObject { get; set; }

        AccountObject AccountObject { get; set; }

        IList<TradeExpenseObject> TradeExpenseObjects { get; }
        
        CurrencyConversionRateObject CurrencyConversionRateObject { get; set; }

        System.DateTime TransactionDateTime { get; set; }
    }
}
