/*
 * Writes a trade's fields into each row dictionary it is given, keyed by column name, for
 * spreadsheet rows. AddTradeFields chooses an overload by the trade's runtime type. Each
 * type-specific overload first writes the shared TradeBase columns. Margin trades then add the
 * MarginTradeBase columns, and each overload finishes with its own columns. Every dictionary gets
 * the same values, and existing keys are overwritten. Each overload enumerates the row sequence
 * again, so it must yield the same dictionaries on every pass.
 */
using System;
using System.Collections.Generic;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System.Linq;
using Views;

public static class TradeExportMapper
{
    /// <summary>
    /// Dispatch uses `is` checks in order, so a subclass takes the first branch whose type it
    /// derives from. Any other type reaches the else branch and throws. A null trade fails every
    /// check and then fails on GetType.
    /// </summary>
    public static void AddTradeFields(TradeBase actualTradeObject, IEnumerable<IDictionary<string, object>> ActualSpreadsheetROWS)
    {
       // Do Share first as not widely used
        if (actualTradeObject is ShareTrade)
        {
            OutputSpreadsheetROWToHashtable((ShareTrade)actualTradeObject, ActualSpreadsheetROWS);
        }
        else if (actualTradeObject is ShareMarginTrade)
        {
            OutputSpreadsheetROWToHashtable((ShareMarginTrade)actualTradeObject, ActualSpreadsheetROWS);
        }
        else if (actualTradeObject is FuturesMarginTrade)
        {
            OutputSpreadsheetROWToHashtable((FuturesMarginTrade)actualTradeObject, ActualSpreadsheetROWS);
        }
        else if (actualTradeObject is ForexMarginTrade)
        {
            OutputSpreadsheetROWToHashtable((ForexMarginTrade)actualTradeObject, ActualSpreadsheetROWS);
        }

        else
        {
            // The message holds the method name and the runtime type, for example "AddTradeFields.
            // Unrecognised CLASS type: " followed by the type name.
            throw new Exception(string.Format("{0}.  Unrecognised CLASS type: {1} ", "AddTradeFields", actualTradeObject.GetType()));
        }
    }

    /// <summary>
    /// Share trades get the base columns plus TransactionType, and no margin columns.
    /// </summary>
    private static void OutputSpreadsheetROWToHashtable(
        ShareTrade actualTradeObject,
        IEnumerable<IDictionary<string, object>> ActualSpreadsheetROWS)
    {
        // The cast matters. Without it, overload resolution would choose this same ShareTrade
        // overload and recurse without end. The margin overloads below cast for the same reason.
        OutputSpreadsheetROWToHashtable((TradeBase)actualTradeObject, ActualSpreadsheetROWS);

        foreach (var actualDictionary in ActualSpreadsheetROWS)
        {
            var myEnum = actualTradeObject.TransactionType;
            // The enum is stored as its member name string, not as a number.
            actualDictionary["TransactionType"] = myEnum.ToString();
        }
    }

    /// <summary>
    /// Share margin trades add only the base and margin columns, with nothing of their own.
    /// </summary>
    private static void OutputSpreadsheetROWToHashtable(ShareMarginTrade actualTradeObject, IEnumerable<IDictionary<string, object>> ActualSpreadsheetROWS)
    {
        OutputSpreadsheetROWToHashtable((TradeBase)actualTradeObject, ActualSpreadsheetROWS);
        OutputSpreadsheetROWToHashtable((MarginTradeBase)actualTradeObject, ActualSpreadsheetROWS);
    }

    private static void OutputSpreadsheetROWToHashtable(FuturesMarginTrade actualTradeObject, IEnumerable<IDictionary<string, object>> ActualSpreadsheetROWS)
    {
        OutputSpreadsheetROWToHashtable((TradeBase)actualTradeObject, ActualSpreadsheetROWS);
        OutputSpreadsheetROWToHashtable((MarginTradeBase)actualTradeObject, ActualSpreadsheetROWS);

        foreach (var actualDictionary in ActualSpreadsheetROWS)
        {
            actualDictionary["TickSize"] = actualTradeObject.TickSize;
            // TickSize is stored as it stands, but TickValue is stored through .Value.
            actualDictionary["TickValue"] = actualTradeObject.TickValue.Value;
        }
    }

    /// <summary>
    /// Forex margin trades add LotSize after the base and margin columns.
    /// </summary>
    private static void OutputSpreadsheetROWToHashtable(ForexMarginTrade actualTradeObject, IEnumerable<IDictionary<string, object>> ActualSpreadsheetROWS)
    {
        OutputSpreadsheetROWToHashtable((TradeBase)actualTradeObject, ActualSpreadsheetROWS);
        OutputSpreadsheetROWToHashtable((MarginTradeBase)actualTradeObject, ActualSpreadsheetROWS);
 
        foreach (var actualDictionary in ActualSpreadsheetROWS)
        {
            actualDictionary["LotSize"] = actualTradeObject.LotSize;
        }
    }

    /// <summary>
    /// Writes the margin settings shared by every margin trade type. It is called after the base
    /// columns, so its keys are added on top of them.
    /// </summary>
    private static void OutputSpreadsheetROWToHashtable(MarginTradeBase actualTradeObject, IEnumerable<IDictionary<string, object>> ActualSpreadsheetROWS)
    {
        // Margins
        foreach (var actualDictionary in ActualSpreadsheetROWS)
        {
            actualDictionary["IsFixedMargin"] = actualTradeObject.IsFixedMargin;
            actualDictionary["Leverage"] = actualTradeObject.Leverage;
            actualDictionary["MarginPerContract"] = actualTradeObject.MarginPerContract.Value;
        }
    }

    /// <summary>
    /// Writes the columns common to all trades: instrument and position type, account, ticker and
    /// market IDs, buy and sell details, expenses, results, stop loss and target.
    /// </summary>
    private static void OutputSpreadsheetROWToHashtable(TradeBase actualTradeObject, IEnumerable<IDictionary<string, object>> ActualSpreadsheetROWS)
    {
        PortfolioManager.DatabaseModel.InstrumentType modifiedEnum1;
        PortfolioManager.DatabaseModel.PositionType modifiedEnum2;

        foreach (var actualDictionary in ActualSpreadsheetROWS)
        {
            modifiedEnum1 = actualTradeObject.InstrumentType;
            actualDictionary["InstrumentType"] = modifiedEnum1.ToString();

            actualDictionary["DRAccountObjectID"] = actualTradeObject.DebitAccount.AccountObject.TypeSafeAccountObjectID;
            actualDictionary["CRAccountObjectID"] = actualTradeObject.CreditAccount.AccountObject.TypeSafeAccountObjectID;

            actualDictionary["TickerBaseObjectID"] = actualTradeObject.Ticker.TickerBaseObject.TypeSafeTickerBaseObjectID;
            actualDictionary["MarketObjectID"] = actualTradeObject.Ticker.Market.MarketObject.TypeSafeMarketObjectID;

            // A new ID array is built for each row, so rows never share one array. A trade with no
            // groups gets an empty array.
            actualDictionary["TradeGroupObjectIDs"] = 
                actualTradeObject.TradeGroups.BusinessModels.Select
                (
                    selector: target => 
                        target.TradeGroupObject.TypeSafeTradeGroupObjectID
                )
                .ToArray();

            modifiedEnum2 = actualTradeObject.PositionType;
            actualDictionary["PositionType"] = modifiedEnum2.ToString();
            actualDictionary["Quantity"] = actualTradeObject.Quantity;
            actualDictionary["Sold"] = actualTradeObject.Sold;

            actualDictionary["BuyConversionRate"] = actualTradeObject.BuyCurrencyConversionRate.ConversionRate;
            actualDictionary["BuyConvertFromCurrency"] = actualTradeObject.BuyCurrencyConversionRate.SourceCurrency.Code;
            actualDictionary["BuyConvertToCurrency"] = actualTradeObject.BuyCurrencyConversionRate.TargetCurrency.Code;
            actualDictionary["BuyDateTime"] = actualTradeObject.BuyDateTime;
            actualDictionary["BuyPrice"] = actualTradeObject.BuyPrice.Value;
            actualDictionary["CostBasisPrice"] = actualTradeObject.CostBasisPrice.Value;

            // Sell columns read the Selected* sell rate, date, price and expenses.
            actualDictionary["SellConversionRate"] = actualTradeObject.SelectedSellCurrencyConversionRate.ConversionRate;
            actualDictionary["SellConvertFromCurrency"] = actualTradeObject.SelectedSellCurrencyConversionRate.SourceCurrency.Code;
            actualDictionary["SellConvertToCurrency"] = actualTradeObject.SelectedSellCurrencyConversionRate.TargetCurrency.Code;
            actualDictionary["SellDateTime"] = actualTradeObject.SelectedSellDateTime;
            actualDictionary["SellPrice"] = actualTradeObject.SelectedSellPrice.Value;

            // Expenses are totals in the trade currency, split into margin, brokerage, other and
            // overall.
            actualDictionary["BuyMarginExpense"] = actualTradeObject.BuyTradeExpenses.TotalMarginTradeExpenseAmountInTradeCurrency.Value;
            actualDictionary["BuyBrokerageExpense"] = actualTradeObject.BuyTradeExpenses.TotalBrokerageTradeExpenseAmountInTradeCurrency.Value;
            actualDictionary["BuyOtherExpense"] = actualTradeObject.BuyTradeExpenses.TotalOtherTradeExpenseAmountInTradeCurrency.Value;
            actualDictionary["BuyTotalExpense"] = actualTradeObject.BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency.Value;

            actualDictionary["SellMarginExpense"] = actualTradeObject.SelectedSellTradeExpenses.TotalMarginTradeExpenseAmountInTradeCurrency.Value;
            actualDictionary["SellBrokerageExpense"] = actualTradeObject.SelectedSellTradeExpenses.TotalBrokerageTradeExpenseAmountInTradeCurrency.Value;
            actualDictionary["SellOtherExpense"] = actualTradeObject.SelectedSellTradeExpenses.TotalOtherTradeExpenseAmountInTradeCurrency.Value;
            actualDictionary["SellTotalExpense"] = actualTradeObject.SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency.Value;

            actualDictionary["DaysHeld"] = actualTradeObject.DaysHeld;
            actualDictionary["BuyNetAmount"] = actualTradeObject.BuyNetAmount.Value;
            actualDictionary["SellNetAmount"] = actualTradeObject.SellNetAmount.Value;
            actualDictionary["TotalExpenses"] = actualTradeObject.TotalExpenses.Value;
            actualDictionary["Margin"] = actualTradeObject.Margin.Value;
            actualDictionary["ProfitLoss"] = actualTradeObject.ProfitLoss.Value;
            // PercentProfitLoss is stored directly, while the money amounts around it are stored
            // through .Value.
            actualDictionary["PercentProfitLoss"] = actualTradeObject.PercentProfitLoss;

            actualDictionary["HasStopLoss"] = actualTradeObject.HasStopLoss;
            actualDictionary["StopLoss"] = actualTradeObject.StopLoss.Value;

            actualDictionary["HasTarget"] = actualTradeObject.HasTarget;
            actualDictionary["Target"] = actualTradeObject.Target.Value;
        }
    }
}
