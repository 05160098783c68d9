/*
 * Fills export row dictionaries with column values taken from one trade, picking a writer by the
 * trade's runtime type. There are three entry points: open trade objects, close trade objects
 * paired with their open trade and sell quantities, and business-model trades. Each per-type
 * writer first writes the common columns, then the margin columns for margin types, then its own
 * instrument columns. All three paths use the same column keys. Every writer loops over `rows`
 * again, so `rows` must give back the same dictionaries on each pass, as a list does; a lazily
 * projected sequence that builds new dictionaries would lose the writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.DatabaseModel;
using Views;

public sealed class TradeExportRows
{
    /// <summary>
    /// Checks the types in a fixed order, and an `is` test also matches derived types, so the first
    /// branch that matches wins. An unmatched type throws an Exception built from the resource
    /// string and the type name. A null trade fails every `is` test and then throws
    /// NullReferenceException at `trade.GetType()`.
    /// </summary>
    public static void WriteOpenTradeRows(OpenTradeBaseObject trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        if (trade is OpenShareTradeObject)
        {
            WriteOpenShareRows((OpenShareTradeObject) trade, rows);
            return;
        }
        if (trade is OpenShareMarginTradeObject)
        {
            WriteOpenShareMarginRows((OpenShareMarginTradeObject) trade, rows);
            return;
        }
        if (trade is OpenFuturesTradeObject)
        {
            WriteOpenFuturesRows((OpenFuturesTradeObject) trade, rows);
            return;
        }
        if (trade is OpenForexTradeObject)
        {
            WriteOpenForexRows((OpenForexTradeObject) trade, rows);
            return;
        }
        throw new Exception(string.Format("{0}: {1}", PortfolioManager.Strings.MempTypeNotImplemented, trade.GetType()));
    }

    /// <summary>
    /// Casts `openTrade` to the open type that matches the close type. A mismatched open trade
    /// throws InvalidCastException at the cast. A null one passes the cast but fails later when the
    /// common writer reads its account.
    /// </summary>
    public static void WriteCloseTradeRows(CloseTradeBaseObject trade, UserSellQuantitiesList sellQuantities,
        OpenTradeBaseObject openTrade, IEnumerable<IDictionary<string, Object>> rows)
    {
        if (trade is CloseShareTradeObject)
        {
            WriteCloseShareRows((CloseShareTradeObject) trade, sellQuantities, (OpenShareTradeObject) openTrade, rows);
            return;
        }
        if (trade is CloseShareMarginTradeObject)
        {
            WriteCloseShareMarginRows((CloseShareMarginTradeObject) trade, sellQuantities, (OpenShareMarginTradeObject) openTrade, rows);
            return;
        }
        if (trade is CloseFuturesTradeObject)
        {
            WriteCloseFuturesRows((CloseFuturesTradeObject) trade, sellQuantities, (OpenFuturesTradeObject) openTrade, rows);
            return;
        }
        if (trade is CloseForexTradeObject)
        {
            WriteCloseForexRows((CloseForexTradeObject) trade, sellQuantities, (OpenForexTradeObject) openTrade, rows);
            return;
        }
        throw new Exception(string.Format("{0}: {1}", PortfolioManager.Strings.MempTypeNotImplemented, trade.GetType()));
    }

    /// <summary>
    /// Dispatches business-model trades the same way as the open path. An unmatched type throws the
    /// same not-implemented Exception.
    /// </summary>
    public static void WriteTradeRows(TradeBase trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        if (trade is ShareTrade)
        {
            WriteShareTradeRows((ShareTrade) trade, rows);
            return;
        }
        if (trade is ShareMarginTrade)
        {
            WriteShareMarginTradeRows((ShareMarginTrade) trade, rows);
            return;
        }

        if (trade is FuturesMarginTrade)
        {
            WriteFuturesMarginTradeRows((FuturesMarginTrade) trade, rows);
            return;
        }

        if (trade is ForexMarginTrade)
        {
            WriteForexMarginTradeRows((ForexMarginTrade) trade, rows);
            return;
        }
        throw new Exception(string.Format("{0}: {1}", PortfolioManager.Strings.MempTypeNotImplemented, trade.GetType()));
    }

    /// <summary>
    /// Share trades get only the common columns, with no margin or instrument columns.
    /// </summary>
    private static void WriteOpenShareRows(OpenShareTradeObject trade,
        IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteOpenCommonColumns(trade, rows);
        foreach (var dict in rows)
        {
        }
    }

    private static void WriteOpenShareMarginRows(OpenShareMarginTradeObject trade,
        IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteOpenCommonColumns(trade, rows);
        WriteOpenMarginColumns(trade, rows);
        foreach (var dict in rows)
        {
        }
    }

    /// <summary>
    /// Futures rows hold the common and margin columns plus TickSize and TickValue, taken straight
    /// from the open trade object.
    /// </summary>
    private static void WriteOpenFuturesRows(OpenFuturesTradeObject trade,
        IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteOpenCommonColumns(trade, rows);
        WriteOpenMarginColumns(trade, rows);
        foreach (var dict in rows)
        {
            dict["TickSize"] = trade.TickSize;
            dict["TickValue"] = trade.TickValue;
        }
    }

    /// <summary>
    /// Forex rows add LotSize after the common and margin columns.
    /// </summary>
    private static void WriteOpenForexRows(OpenForexTradeObject trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteOpenCommonColumns(trade, rows);
        WriteOpenMarginColumns(trade, rows);
        foreach (var dict in rows)
        {
            dict["LotSize"] = trade.LotSize;
        }
    }

    /// <summary>
    /// Both Leverage and MarginPerContract receive the single `LeverageOrMarginPerContract` value,
    /// so these two columns are equal on every open-trade row. IsFixedMargin is written beside
    /// them.
    /// </summary>
    private static void WriteOpenMarginColumns(OpenMarginTradeBaseObject trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        foreach (var dict in rows)
        {
            dict["IsFixedMargin"] = trade.IsFixedMargin;
            dict["Leverage"] = trade.LeverageOrMarginPerContract;
            dict["MarginPerContract"] = trade.LeverageOrMarginPerContract;
        }
    }

    /// <summary>
    /// Writes the columns shared by all open trade types. Each ID goes through `MapOrDefault` with
    /// a fallback key, so the code does not navigate the ticker or account directly.
    /// </summary>
    private static void WriteOpenCommonColumns(OpenTradeBaseObject trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        // The currency conversion columns come from CurrencyRowEnricher before the loop. The
        // business-model path writes its three conversion columns inline instead.
        CurrencyRowEnricher.FillConversionColumns(trade.CurrencyConversionRateObject, rows);
        foreach (var dict in rows)
        {
            dict["InstrumentType"] = trade.InstrumentType.ToString();
            // The fallback key is `SharedInstanceHolder.GetInstance()` cast to the ModelKey type
            // of each column.
            dict["MarketObjectID"] = FunctionalExtensions.MapOrDefault(trade.TickerBaseObject,
                x => x.MarketObject.TypeSafeMarketObjectID,
                (ModelKey<MarketObject>) SharedInstanceHolder.GetInstance());
            dict["TickerBaseObjectID"] = FunctionalExtensions.MapOrDefault(trade.TickerBaseObject,
                x => x.TypeSafeTickerBaseObjectID,
                (ModelKey<TickerBaseObject>) SharedInstanceHolder.GetInstance());
            dict["CreditAccountObjectID"] = FunctionalExtensions.MapOrDefault(trade.AccountObject,
                x => x.TypeSafeAccountObjectID,
                (ModelKey<AccountObject>) SharedInstanceHolder.GetInstance());
            // `ToArray` runs once per row, so each row gets its own array. A trade with no groups
            // gives an empty array.
            dict["TradeGroupObjectIDs"] =
                trade.TradeGroupObjects.Select(x => x.TypeSafeTradeGroupObjectID).ToArray();
            dict["PositionType"] = trade.PositionType.ToString();
            dict["TransactionDateTime"] = trade.TransactionDateTime;
            // Price, quantity, stop-loss and limit all come from `CurrentOpenTradeQuantityObject`,
            // not from the trade itself.
            dict["TransactionPrice"] = trade.CurrentOpenTradeQuantityObject.Price;
            dict["Quantity"] = trade.CurrentOpenTradeQuantityObject.Quantity;

            dict["HasStopLoss"] = trade.CurrentOpenTradeQuantityObject.HasStopLoss;
            dict["StopLoss"] = trade.CurrentOpenTradeQuantityObject.StopLoss;
            // The `HasTarget`/`Target` values are exported under the HasLimit/Limit keys, matching
            // the names used by the other two paths.
            dict["HasLimit"] = trade.CurrentOpenTradeQuantityObject.HasTarget;
            dict["Limit"] = trade.CurrentOpenTradeQuantityObject.Target;
        }
    }

    /// <summary>
    /// Close share rows get only the common close columns.
    /// </summary>
    private static void WriteCloseShareRows(CloseShareTradeObject trade, UserSellQuantitiesList sellQuantities,
        OpenTradeBaseObject openTrade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteCloseCommonColumns(trade, sellQuantities, openTrade, rows);
        foreach (var dict in rows)
        {
        }
    }

    private static void WriteCloseShareMarginRows(CloseShareMarginTradeObject trade, UserSellQuantitiesList sellQuantities,
        OpenShareMarginTradeObject openTrade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteCloseCommonColumns(trade, sellQuantities, openTrade, rows);
        WriteCloseMarginColumns(trade, sellQuantities, openTrade, rows);
        foreach (var dict in rows)
        {
        }
    }

    /// <summary>
    /// TickSize and TickValue come from the open trade, because these values are read from
    /// `openTrade` and not from the close object.
    /// </summary>
    private static void WriteCloseFuturesRows(CloseFuturesTradeObject trade, UserSellQuantitiesList sellQuantities,
        OpenFuturesTradeObject openTrade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteCloseCommonColumns(trade, sellQuantities, openTrade, rows);
        WriteCloseMarginColumns(trade, sellQuantities, openTrade, rows);
        foreach (var dict in rows)
        {
            dict["TickSize"] = openTrade.TickSize;
            dict["TickValue"] = openTrade.TickValue;
        }
    }

    /// <summary>
    /// LotSize is likewise read from the matching open forex trade.
    /// </summary>
    private static void WriteCloseForexRows(CloseForexTradeObject trade, UserSellQuantitiesList sellQuantities,
        OpenForexTradeObject openTrade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteCloseCommonColumns(trade, sellQuantities, openTrade, rows);
        WriteCloseMarginColumns(trade, sellQuantities, openTrade, rows);
        foreach (var dict in rows)
        {
            dict["LotSize"] = openTrade.LotSize;
        }
    }

    /// <summary>
    /// The margin settings come only from the open trade, and the same value goes into both
    /// Leverage and MarginPerContract, as on the open path.
    /// </summary>
    private static void WriteCloseMarginColumns(CloseMarginTradeBaseObject trade, UserSellQuantitiesList sellQuantities,
        OpenMarginTradeBaseObject openTrade, IEnumerable<IDictionary<string, Object>> rows)
    {
        foreach (var d in rows)
        {
            d["IsFixedMargin"] = openTrade.IsFixedMargin;
            d["Leverage"] = openTrade.LeverageOrMarginPerContract;
            d["MarginPerContract"] = openTrade.LeverageOrMarginPerContract;
        }
    }

    /// <summary>
    /// Mixes its sources. The instrument, market, ticker, conversion rate, date and price come from
    /// the close trade. The account, trade groups and position type come from the open trade.
    /// </summary>
    private static void WriteCloseCommonColumns(CloseTradeBaseObject trade, UserSellQuantitiesList sellQuantities,
        OpenTradeBaseObject openTrade, IEnumerable<IDictionary<string, Object>> rows)
    {
        CurrencyRowEnricher.FillConversionColumns(trade.CurrencyConversionRateObject, rows);
        foreach (var d in rows)
        {
            d["InstrumentType"] = trade.InstrumentType.ToString();
            d["MarketObjectID"] = FunctionalExtensions.MapOrDefault(trade.TickerBaseObject,
                x => x.MarketObject.TypeSafeMarketObjectID,
                (ModelKey<MarketObject>) SharedInstanceHolder.GetInstance());
            d["TickerBaseObjectID"] = FunctionalExtensions.MapOrDefault(trade.TickerBaseObject,
                x => x.TypeSafeTickerBaseObjectID,
                (ModelKey<TickerBaseObject>) SharedInstanceHolder.GetInstance());
            // Account and group IDs are read from `openTrade`; this dereference throws
            // NullReferenceException when `openTrade` is null.
            d["CreditAccountObjectID"] = FunctionalExtensions.MapOrDefault(openTrade.AccountObject,
                x => x.TypeSafeAccountObjectID,
                (ModelKey<AccountObject>) SharedInstanceHolder.GetInstance());
            d["TradeGroupObjectIDs"] = openTrade.TradeGroupObjects.Select(x => x.TypeSafeTradeGroupObjectID).ToArray();
            d["PositionType"] = openTrade.PositionType.ToString();

            d["TransactionDateTime"] = trade.TransactionDateTime;
            d["TransactionPrice"] = trade.Price;
            // The quantity is the amount being sold, not the open quantity. For example, if
            // `TotalQuantityToSell` is 40 on a 100-share position, the row says 40.
            d["Quantity"] = sellQuantities.TotalQuantityToSell;

            // Close rows never carry a stop or limit. The `0m` literal boxes a decimal, whereas
            // writing 0 would box an int.
            d["HasStopLoss"] = false;
            d["StopLoss"] = 0m;
            d["HasLimit"] = false;
            d["Limit"] = 0m;
        }
    }

    /// <summary>
    /// Business-model share trades get only the common columns.
    /// </summary>
    private static void WriteShareTradeRows(ShareTrade trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteTradeCommonColumns(trade, rows);
        foreach (var d in rows)
        {
        }
    }

    private static void WriteShareMarginTradeRows(ShareMarginTrade trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteTradeCommonColumns(trade, rows);
        WriteMarginTradeColumns(trade, rows);
        foreach (var d in rows)
        {
        }
    }

    /// <summary>
    /// Unlike the open and close paths, TickValue here is unwrapped through `.Value` before it is
    /// stored.
    /// </summary>
    private static void WriteFuturesMarginTradeRows(FuturesMarginTrade trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteTradeCommonColumns(trade, rows);
        WriteMarginTradeColumns(trade, rows);
        foreach (var dict in rows)
        {
            dict["TickSize"] = trade.TickSize;
            dict["TickValue"] = trade.TickValue.Value;
        }
    }

    /// <summary>
    /// LotSize is written as is after the common and margin columns.
    /// </summary>
    private static void WriteForexMarginTradeRows(ForexMarginTrade trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        WriteTradeCommonColumns(trade, rows);
        WriteMarginTradeColumns(trade, rows);
        foreach (var dict in rows)
        {
            dict["LotSize"] = trade.LotSize;
        }
    }

    /// <summary>
    /// Unlike the open and close paths, Leverage and MarginPerContract come from two separate
    /// properties, so the two columns can differ. MarginPerContract is unwrapped through `.Value`.
    /// </summary>
    private static void WriteMarginTradeColumns(MarginTradeBase trade, IEnumerable<IDictionary<string, Object>> rows)
    {
        foreach (var dict in rows)
        {
            dict["IsFixedMargin"] = trade.IsFixedMargin;
            dict["Leverage"] = trade.Leverage;
            dict["MarginPerContract"] = trade.MarginPerContract.Value;
        }
    }

    /// <summary>
    /// IDs are reached by direct navigation with no fallback key. A null Ticker, Market,
    /// TickerBaseObject or CreditAccount therefore throws NullReferenceException instead of writing
    /// a default.
    /// </summary>
    private static void WriteTradeCommonColumns(TradeBase trade, IEnumerable<IDictionary<string, object>> rows)
    {
        foreach (var dict in rows)
        {
            dict["InstrumentType"] = trade.InstrumentType.ToString();
            dict["MarketObjectID"] = trade.Ticker.Market.MarketObject.TypeSafeMarketObjectID;
            dict["TickerBaseObjectID"] = trade.Ticker.TickerBaseObject.TypeSafeTickerBaseObjectID;
            dict["CreditAccountObjectID"] = trade.CreditAccount.AccountObject.TypeSafeAccountObjectID;
            dict["TradeGroupObjectIDs"] =
                trade.TradeGroups.BusinessModels.Select(x => x.TradeGroupObject.TypeSafeTradeGroupObjectID).ToArray();
            // The conversion rate and the source and target currency codes are written here
            // directly, with no CurrencyRowEnricher call. They all come from
            // `SelectedSellCurrencyConversionRate`.
            dict["CurrencyConversionRate"] = trade.SelectedSellCurrencyConversionRate.ConversionRate;
            dict["SourceCurrencyConversionRate"] = trade.SelectedSellCurrencyConversionRate.SourceCurrency.Code;
            dict["TargetCurrencyConversionRate"] = trade.SelectedSellCurrencyConversionRate.TargetCurrency.Code;
            dict["PositionType"] = trade.PositionType.ToString();

            // The date and price come from the selected sell values, while the quantity is the
            // trade's own `Quantity`.
            dict["TransactionDateTime"] = trade.SelectedSellDateTime;
            dict["TransactionPrice"] = trade.SelectedSellPrice.Value;
            dict["Quantity"] = trade.Quantity;

            // Stop and target values are unwrapped through `.Value` and stored under the StopLoss
            // and Limit keys, so these rows share a schema with the other paths.
            dict["HasStopLoss"] = trade.HasStopLoss;
            dict["StopLoss"] = trade.StopLoss.Value;
            dict["HasLimit"] = trade.HasTarget;
            dict["Limit"] = trade.Target.Value;
        }
    }
}
