/*
 * Applies the latest ticker quote prices from a data feed to trades. A trade is updated only if it
 * belongs to some business model list and sells at the ticker price. The other methods fan this
 * out to a collection of trades, to every collection in a dictionary keyed by ticker id, or to the
 * collection under one key.
 */
using System.Collections.Generic;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;

public static class TickerQuoteUpdater
{
    public static bool TryApplyTickerQuote(DataFeedFacade dataFeed, TradeBase t, TickerQuotesType ticerQuotesType)
    {
        // Both conditions must hold: a trade using ticker pricing but outside any list is left
        // unchanged.
        if (t.IsMemberOfAnyBusinessModelList && t.SelectedSellPriceType == SellPriceType.Ticker)
        {
            QuoteLoader.ApplyLatestQuotePrice(dataFeed, t, ticerQuotesType);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void ApplyTickerQuotesToTrades(DataFeedFacade dataFeed, IEnumerable<TradeBase> col, TickerQuotesType ticerQuotesType)
    {
        foreach (var t in col)
        {
            // The per-trade result is discarded, so callers can't tell how many trades were
            // updated.
            TryApplyTickerQuote(dataFeed, t, ticerQuotesType);
        }
    }

    public static void ApplyTickerQuotesByKey(DataFeedFacade dataFeed, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> dict, TickerQuotesType ticerQuotesType)
    {
        foreach (var collection in dict.Values)
        {
            ApplyTickerQuotesToTrades(dataFeed, collection, ticerQuotesType);
        }
    }

    public static void ApplyTickerQuotesForKey(DataFeedFacade dataFeed, IReadOnlyDictionary<TickerObjectId, IReadOnlyCollection<TradeBase>> dict, TickerQuotesType ticerQuotesType, TickerObjectId code)
    {
        IReadOnlyCollection<TradeBase> collection;
        // A code missing from the dictionary does nothing rather than raising an error.
        if (dict.TryGetValue(code, out collection))
        {
            ApplyTickerQuotesToTrades(dataFeed, collection, ticerQuotesType);
        }
    }
}
