/*
 * Fills caller-supplied output-field dictionaries with the values that describe an opening or a
 * closing trade, keyed by names from Constant.OutputFieldConstant. Each of the two public entry
 * points chooses a writer by the trade object's runtime type: share, share margin, futures or
 * forex. Each writer fills the common fields first, then the margin fields for the three
 * margin-based kinds, then any instrument-specific fields such as tick size or lot size. Currency
 * conversion columns and summed trade expenses go into the same dictionaries before the common
 * fields. SetExpenseParameters reuses the expense summing to push the totals into output field
 * formulas as parameters.
 */
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.BusinessModel;
using Constant = PortfolioManager.Constant;

/// <summary>
/// Has only static methods and keeps no state of its own, so every result lands in dictionaries
/// owned by the caller.
/// </summary>
public sealed class TradeRecordWriter
{
    #region OpenTradeDictionary Methods

    /// <summary>
    /// Dispatches on the runtime type, testing the four open-trade kinds in the order written and
    /// returning after the first match. A null argument matches none of the tests and then fails on
    /// GetType in the throw below with a NullReferenceException.
    /// </summary>
    public static void AddOpenTradeFields(OpenTradeBaseObject openTradeBaseObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        if (openTradeBaseObject is OpenShareTradeObject)
        {
            OpenTradeShareDictionary((OpenShareTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        if (openTradeBaseObject is OpenShareMarginTradeObject)
        {
            OpenTradeShareMarginDictionary((OpenShareMarginTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        if (openTradeBaseObject is OpenFuturesTradeObject)
        {
            OpenTradeFuturesDictionary((OpenFuturesTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        if (openTradeBaseObject is OpenForexTradeObject)
        {
            OpenTradeForexDictionary((OpenForexTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        // The message template is filled with "open" and the unmatched runtime type, so an
        // unsupported instrument kind stops the write with an exception instead of yielding a
        // partly filled row.
        throw new Exception($"{string.Format(Constant.MessageConstant.DictionaryNotFoundForType, "open", openTradeBaseObject.GetType())}");
    }

    static void OpenTradeShareDictionary(OpenShareTradeObject openShareTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        // Share trades get no margin fields, so only the common and expense fields are written for
        // them.
        OpenTradeBaseDictionary(openShareTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
        }
    }

    static void OpenTradeShareMarginDictionary(OpenShareMarginTradeObject openShareMarginTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        OpenTradeBaseDictionary(openShareMarginTradeObject, dictionaries);
        OpenTradeMarginBaseDictionary(openShareMarginTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
        }
    }

    /// <summary>
    /// Writes in the order common fields, margin fields, then futures fields. Each step assigns
    /// through the indexer, so a key written twice keeps the later value.
    /// </summary>
    static void OpenTradeFuturesDictionary(OpenFuturesTradeObject openFuturesTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        OpenTradeBaseDictionary(openFuturesTradeObject, dictionaries);
        OpenTradeMarginBaseDictionary(openFuturesTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
            // Tick size and tick value are copied unchanged onto every dictionary in the sequence.
            dictionary[Constant.OutputFieldConstant.TickSizeField] = openFuturesTradeObject.TickSize;
            dictionary[Constant.OutputFieldConstant.TickValueField] = openFuturesTradeObject.TickValue;
        }
    }

    static void OpenTradeForexDictionary(OpenForexTradeObject openForexTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        OpenTradeBaseDictionary(openForexTradeObject, dictionaries);
        OpenTradeMarginBaseDictionary(openForexTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
            dictionary[Constant.OutputFieldConstant.LotSizeField] = openForexTradeObject.LotSize;
        }
    }

    /// <summary>
    /// Writes the same three margin fields for every margin-based open trade.
    /// LeverageOrMarginPerContract is stored under both the leverage key and the margin-amount key,
    /// with IsFixedMargin written beside them.
    /// </summary>
    static void OpenTradeMarginBaseDictionary(OpenMarginTradeBaseObject openMarginTradeBaseObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        foreach (var dictionary in dictionaries)
        {
            dictionary[Constant.OutputFieldConstant.IsFixedMarginField] = openMarginTradeBaseObject.IsFixedMargin;
            dictionary[Constant.OutputFieldConstant.LeverageField] = openMarginTradeBaseObject.LeverageOrMarginPerContract;
            dictionary[Constant.OutputFieldConstant.MarginAmountField] = openMarginTradeBaseObject.LeverageOrMarginPerContract;
        }
    }

    /// <summary>
    /// Fills the currency conversion columns and the expense sums first, then the common trade
    /// fields. The sequence is enumerated once by each of these three steps and again by later
    /// callers, so it must yield the same dictionary instances every time. A lazily built sequence
    /// that creates new dictionaries on each pass would lose the earlier writes. Indexer assignment
    /// adds or replaces keys, so running this again on the same dictionaries overwrites values
    /// instead of throwing.
    /// </summary>
    static void OpenTradeBaseDictionary(OpenTradeBaseObject openTradeBaseObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        CurrencyRowEnricher.FillConversionColumns(openTradeBaseObject.CurrencyConversionRateObject, dictionaries);
        PromptTradeExpensesDictionaryParameters(openTradeBaseObject.TradeExpenseObjects, dictionaries);
        foreach (IDictionary<string, object> dictionary in dictionaries)
        {
            dictionary[Constant.OutputFieldConstant.InstrumentTypeField] = openTradeBaseObject.InstrumentType.ToString();
            // The market ID is reached through the ticker's market object. The second argument to
            // MapOrDefault supplies the value used when MapOrDefault does not map.
            dictionary[Constant.OutputFieldConstant.MarketIDField] = openTradeBaseObject.TickerBaseObject.MapOrDefault(a => a.MarketObject.TypeSafeMarketObjectID, (ModelKey<MarketObject>)SharedInstanceHolder.GetInstance());
            dictionary[Constant.OutputFieldConstant.TickerIDField] = openTradeBaseObject.TickerBaseObject.MapOrDefault(a => a.TypeSafeTickerBaseObjectID, (ModelKey<TickerBaseObject>)SharedInstanceHolder.GetInstance());
            dictionary[Constant.OutputFieldConstant.AccountIDField] = openTradeBaseObject.AccountObject.MapOrDefault(a => a.TypeSafeAccountObjectID, (ModelKey<AccountObject>)SharedInstanceHolder.GetInstance());
            // ToArray runs once per dictionary, so each row holds its own snapshot array of trade
            // group IDs rather than a shared lazy query.
            dictionary[Constant.OutputFieldConstant.TradeGroupIDsField] = openTradeBaseObject.TradeGroupObjects.Select(a => a.TypeSafeTradeGroupObjectID).ToArray();
            dictionary[Constant.OutputFieldConstant.TradeTypeField] = Constant.OutputFieldConstant.EnterTradeType;
            dictionary[Constant.OutputFieldConstant.PositionTypeField] = openTradeBaseObject.PositionType.ToString();
            // An opening row has nothing available or sold yet, so both are zero. The quantity to
            // sell (104) is the current open quantity.
            dictionary[Constant.OutputFieldConstant.TotalQuantityAvailableField] = decimal.Zero;
            dictionary[Constant.OutputFieldConstant.QuantitySoldField] = decimal.Zero;
            dictionary[Constant.OutputFieldConstant.TransactionDateTimeField] = openTradeBaseObject.TransactionDateTime;
            dictionary[Constant.OutputFieldConstant.PriceField] = openTradeBaseObject.CurrentOpenTradeQuantityObject.Price;
            dictionary[Constant.OutputFieldConstant.TotalQuantityToSellField] = openTradeBaseObject.CurrentOpenTradeQuantityObject.Quantity;
            // The currency code falls back to an empty string rather than null when MapOrDefault
            // does not map.
            dictionary[Constant.OutputFieldConstant.SourceCurrencyCodeField] = openTradeBaseObject.CurrencyConversionRateObject.SourceCurrencyObject.MapOrDefault(a => a.Code, string.Empty);
            dictionary[Constant.OutputFieldConstant.TargetCurrencyCodeField] = openTradeBaseObject.CurrencyConversionRateObject.TargetCurrencyObject.MapOrDefault(a => a.Code, string.Empty);
            // Stop loss and target flags and levels come from the current open quantity object.
            // The closing path writes fixed false and zero values for the same keys instead.
            dictionary[Constant.OutputFieldConstant.HasStopLossField] = openTradeBaseObject.CurrentOpenTradeQuantityObject.HasStopLoss;
            dictionary[Constant.OutputFieldConstant.StopLossField] = openTradeBaseObject.CurrentOpenTradeQuantityObject.StopLoss;
            dictionary[Constant.OutputFieldConstant.HasTargetField] = openTradeBaseObject.CurrentOpenTradeQuantityObject.HasTarget;
            dictionary[Constant.OutputFieldConstant.TargetField] = openTradeBaseObject.CurrentOpenTradeQuantityObject.Target;
        }
    }
    #endregion

    #region CloseTradeDictionary Methods

    /// <summary>
    /// Dispatches on the close object's type and casts the open object to the matching open type
    /// with a direct cast. Passing, for example, a CloseFuturesTradeObject with an
    /// OpenForexTradeObject throws InvalidCastException. A null open object passes the cast but
    /// fails once its members are read.
    /// </summary>
    public static void AddCloseTradeFields(CloseTradeBaseObject closeTradeBaseObject, UserSellQuantitiesList userSellQuantitiesList, OpenTradeBaseObject openTradeBaseObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        if (closeTradeBaseObject is CloseShareTradeObject)
        {
            ExitTradeShareDictionary((CloseShareTradeObject)closeTradeBaseObject, userSellQuantitiesList, (OpenShareTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        if (closeTradeBaseObject is CloseShareMarginTradeObject)
        {
            ExitTradeShareMarginDictionary((CloseShareMarginTradeObject)closeTradeBaseObject, userSellQuantitiesList, (OpenShareMarginTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        if (closeTradeBaseObject is CloseFuturesTradeObject)
        {
            ExitTradeFuturesDictionary((CloseFuturesTradeObject)closeTradeBaseObject, userSellQuantitiesList, (OpenFuturesTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        if (closeTradeBaseObject is CloseForexTradeObject)
        {
            ExitTradeForexDictionary((CloseForexTradeObject)closeTradeBaseObject, userSellQuantitiesList, (OpenForexTradeObject)openTradeBaseObject, dictionaries);
            return;
        }
        // Same message template as the open path, filled with "close" and the unmatched runtime
        // type.
        throw new Exception($"{string.Format(Constant.MessageConstant.DictionaryNotFoundForType, "close", closeTradeBaseObject.GetType())}");
    }

    static void ExitTradeShareDictionary(CloseShareTradeObject closeShareTradeObject, UserSellQuantitiesList userSellQuantitiesList, OpenShareTradeObject openShareTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        // Share exits get only the common closing fields and the expense fields.
        ExitTradeBaseDictionary(closeShareTradeObject, userSellQuantitiesList, openShareTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
        }
    }

    static void ExitTradeShareMarginDictionary(CloseShareMarginTradeObject closeShareMarginTradeObject, UserSellQuantitiesList userSellQuantitiesList, OpenShareMarginTradeObject openShareMarginTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        ExitTradeBaseDictionary(closeShareMarginTradeObject, userSellQuantitiesList, openShareMarginTradeObject, dictionaries);
        ExitTradeMarginBaseDictionary(closeShareMarginTradeObject, userSellQuantitiesList, openShareMarginTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
        }
    }

    static void ExitTradeFuturesDictionary(CloseFuturesTradeObject closeFuturesTradeObject, UserSellQuantitiesList userSellQuantitiesList, OpenFuturesTradeObject openFuturesTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        // Writes the common closing fields, then the margin fields, then the futures fields, in
        // the same order as the open path.
        ExitTradeBaseDictionary(closeFuturesTradeObject, userSellQuantitiesList, openFuturesTradeObject, dictionaries);
        ExitTradeMarginBaseDictionary(closeFuturesTradeObject, userSellQuantitiesList, openFuturesTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
            // Tick size and tick value are read from the open futures trade, not from the close
            // object.
            dictionary[Constant.OutputFieldConstant.TickSizeField] = openFuturesTradeObject.TickSize;
            dictionary[Constant.OutputFieldConstant.TickValueField] = openFuturesTradeObject.TickValue;
        }
    }

    static void ExitTradeForexDictionary(CloseForexTradeObject closeForexTradeObject, UserSellQuantitiesList userSellQuantitiesList, OpenForexTradeObject openForexTradeObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        ExitTradeBaseDictionary(closeForexTradeObject, userSellQuantitiesList, openForexTradeObject, dictionaries);
        ExitTradeMarginBaseDictionary(closeForexTradeObject, userSellQuantitiesList, openForexTradeObject, dictionaries);
        foreach (var dictionary in dictionaries)
        {
            // The lot size is read from the open forex trade.
            dictionary[Constant.OutputFieldConstant.LotSizeField] = openForexTradeObject.LotSize;
        }
    }

    /// <summary>
    /// Reads all three margin values from the open trade, so an exit row carries the same
    /// IsFixedMargin and LeverageOrMarginPerContract values as the row written when the position
    /// was opened.
    /// </summary>
    static void ExitTradeMarginBaseDictionary(CloseMarginTradeBaseObject closeMarginTradeBaseObject, UserSellQuantitiesList userSellQuantitiesList, OpenMarginTradeBaseObject openMarginTradeBaseObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        foreach (var dictionary in dictionaries)
        {
            dictionary[Constant.OutputFieldConstant.IsFixedMarginField] = openMarginTradeBaseObject.IsFixedMargin;
            dictionary[Constant.OutputFieldConstant.LeverageField] = openMarginTradeBaseObject.LeverageOrMarginPerContract;
            dictionary[Constant.OutputFieldConstant.MarginAmountField] = openMarginTradeBaseObject.LeverageOrMarginPerContract;
        }
    }

    /// <summary>
    /// Builds the exit row from three sources. Instrument type, ticker, market, date, price and
    /// currency come from the close object. Account, trade groups and position type come from the
    /// open trade. Quantities come from the sell-quantity list.
    /// </summary>
    static void ExitTradeBaseDictionary(CloseTradeBaseObject closeTradeBaseObject, UserSellQuantitiesList userSellQuantitiesList, OpenTradeBaseObject openTradeBaseObject, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        CurrencyRowEnricher.FillConversionColumns(closeTradeBaseObject.CurrencyConversionRateObject, dictionaries);
        PromptTradeExpensesDictionaryParameters(closeTradeBaseObject.TradeExpenseObjects, dictionaries);
        foreach (IDictionary<string, object> dictionary in dictionaries)
        {
            dictionary[Constant.OutputFieldConstant.InstrumentTypeField] = closeTradeBaseObject.InstrumentType.ToString();
            dictionary[Constant.OutputFieldConstant.MarketIDField] = closeTradeBaseObject.TickerBaseObject.MapOrDefault(a => a.MarketObject.TypeSafeMarketObjectID, (ModelKey<MarketObject>)SharedInstanceHolder.GetInstance());
            dictionary[Constant.OutputFieldConstant.TickerIDField] = closeTradeBaseObject.TickerBaseObject.MapOrDefault(a => a.TypeSafeTickerBaseObjectID, (ModelKey<TickerBaseObject>)SharedInstanceHolder.GetInstance());
            // Account, trade groups and position type are taken from the open trade, so the exit
            // row carries the position's own classification.
            dictionary[Constant.OutputFieldConstant.AccountIDField] = openTradeBaseObject.AccountObject.MapOrDefault(a => a.TypeSafeAccountObjectID, (ModelKey<AccountObject>)SharedInstanceHolder.GetInstance());
            dictionary[Constant.OutputFieldConstant.TradeGroupIDsField] = openTradeBaseObject.TradeGroupObjects.Select(a => a.TypeSafeTradeGroupObjectID).ToArray();
            dictionary[Constant.OutputFieldConstant.TradeTypeField] = Constant.OutputFieldConstant.ExitTradeType;
            dictionary[Constant.OutputFieldConstant.PositionTypeField] = openTradeBaseObject.PositionType.ToString();
            // Unlike the open path, which writes zero for these, the available, sold and to-sell
            // quantities (203, 204, 207) come from userSellQuantitiesList.
            dictionary[Constant.OutputFieldConstant.TotalQuantityAvailableField] = userSellQuantitiesList.TotalQuantityAvailable;
            dictionary[Constant.OutputFieldConstant.QuantitySoldField] = userSellQuantitiesList.TotalQuantitySold;
            dictionary[Constant.OutputFieldConstant.TransactionDateTimeField] = closeTradeBaseObject.TransactionDateTime;
            dictionary[Constant.OutputFieldConstant.PriceField] = closeTradeBaseObject.Price;
            dictionary[Constant.OutputFieldConstant.TotalQuantityToSellField] = userSellQuantitiesList.TotalQuantityToSell;
            dictionary[Constant.OutputFieldConstant.SourceCurrencyCodeField] = closeTradeBaseObject.CurrencyConversionRateObject.SourceCurrencyObject.MapOrDefault(a => a.Code, string.Empty);
            dictionary[Constant.OutputFieldConstant.TargetCurrencyCodeField] = closeTradeBaseObject.CurrencyConversionRateObject.TargetCurrencyObject.MapOrDefault(a => a.Code, string.Empty);
            // Exit rows always clear stop loss and target, writing false with a zero level for
            // both.
            dictionary[Constant.OutputFieldConstant.HasStopLossField] = false;
            dictionary[Constant.OutputFieldConstant.StopLossField] = decimal.Zero;
            dictionary[Constant.OutputFieldConstant.HasTargetField] = false;
            dictionary[Constant.OutputFieldConstant.TargetField] = decimal.Zero;
        }
    }
    #endregion

    #region Common Methods

    /// <summary>
    /// Builds one temporary dictionary and hands it to the expense helper through
    /// ChartSeriesFactory.Yield. Whatever key/value pairs the dictionary then holds are set as
    /// parameters in all the output field formulas. With an empty expense list, the four parameters
    /// would each be set to zero.
    /// </summary>
    public static void SetExpenseParameters(IEnumerable<TradeExpenseObject> tradeExpenseObjects, OutputFieldFormulasList outputFieldFormulasList)
    {
        var dictionary = new Dictionary<string, object>();
        PromptTradeExpensesDictionaryParameters(tradeExpenseObjects, ChartSeriesFactory.Yield(dictionary));
        foreach (var pair in dictionary)
        {
            outputFieldFormulasList.SetParameterInAllOutputFieldFormulas(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// Sums expense amounts in decimal with Aggregate seeded at zero, so an empty collection yields
    /// zero for every field. The sums are recomputed for each dictionary, and tradeExpenseObjects
    /// is enumerated four times per dictionary. For example, Margin 10, Brokerage 5 and Other 2
    /// give a total of 17, margin 10, brokerage 5 and other 2.
    /// </summary>
    static void PromptTradeExpensesDictionaryParameters(IEnumerable<TradeExpenseObject> tradeExpenseObjects, IEnumerable<IDictionary<string, object>> dictionaries)
    {
        foreach (var dictionary in dictionaries)
        {
            // The total covers every expense regardless of its TradeExpenseType, while the next
            // three lines each filter on a single type.
            dictionary[Constant.OutputFieldConstant.TradeExpensesField] = tradeExpenseObjects.Aggregate(decimal.Zero, (a, b) => a + b.Amount);
            dictionary[Constant.OutputFieldConstant.TradeLevelMarginField] = tradeExpenseObjects.Where(a => a.TradeExpenseType == TradeExpenseType.Margin).Aggregate(decimal.Zero, (a, b) => a + b.Amount);
            dictionary[Constant.OutputFieldConstant.TradeLevelBrokerageField] = tradeExpenseObjects.Where(a => a.TradeExpenseType == TradeExpenseType.Brokerage).Aggregate(decimal.Zero, (a, b) => a + b.Amount);
            dictionary[Constant.OutputFieldConstant.TradeLevelOtherExpenseField] = tradeExpenseObjects.Where(a => a.TradeExpenseType == TradeExpenseType.Other).Aggregate(decimal.Zero, (a, b) => a + b.Amount);
        }
    }
    #endregion
}
