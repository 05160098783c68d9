using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class QuoteLoader
{
    public static bool TryGetQuotes(DataFeedFacade dataFeed, TickerObjectId tickerId, 
        PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, DateTime dateTimeFrom, DateTime dateTimeTo, out QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quotesList)
    {
        ITimeValidator region = new DateRange(dateTimeFrom, dateTimeTo);

        return TryGetQuotes(dataFeed, tickerId, tickerQuotesType, region, out quotesList);
    }


    public static bool TryGetQuotes(DataFeedFacade dataFeed, TickerObjectId tickerId, 
        PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, ITimeValidator region, out QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quotesList)
    {
        EvaluationResult<LazyProviderSet> operationResult = dataFeed.QueryByRequestWithOptions(tickerId, region);
        // On error the out value is set to null and false is returned, so callers must check the
        // result before using the series.
        if (operationResult.GetKind() == ResultState.Failure)
        {
            quotesList = null;
            return false;
        }

        quotesList = GenerateQuotes(tickerQuotesType, operationResult.Value);

        // Quotes are trimmed to the region only when it is ordered. Otherwise the whole series
        // from the feed is returned.
        if (region.IsOrdered(true))
        {
            quotesList.ApplyRange(
                region.StartDate.Value,
                region.EndDate.Value
            );
        }

        return true;
    }

    public static bool TryGetQuotes(DataFeedFacade dataFeed, TickerObjectId tickerId, 
        PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quotesList)
    {
        EvaluationResult<LazyProviderSet> operationResult = dataFeed.QueryByRequest(tickerId);
        if (operationResult.GetKind() == ResultState.Failure)
        {
            quotesList = null;
            return false;
        }

        quotesList = GenerateQuotes(tickerQuotesType, operationResult.Value);

        return true;
    }

    public static bool TryGetTickerData(DataFeedFacade dataFeed, TickerObjectId tickerId, out IDescribedTicker tickerData)
    {
        EvaluationResult<LazyProviderSet> operationResult = dataFeed.QueryByRequest(tickerId);
        if (operationResult.GetKind() == ResultState.Failure)
        {
            tickerData = null;
            return false;
        }

        tickerData = operationResult.Value.GetFeedDescriptor().CreateBars();

        return true;
    }

    public static bool TryGetQuote(DataFeedFacade dataFeed, string tickerKey, string marketKey, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote quote)
    {
        return TryResult(dataFeed.QueryByKey(tickerKey, marketKey), tickerQuotesType, out quote);
    }

    public static bool TryGetQuote(DataFeedFacade dataFeed, TickerObjectId tickerId, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote quote)
    {
        return TryResult(dataFeed.QueryByRequest(tickerId), tickerQuotesType, out quote);
    }

    /// <summary>
    /// This returns false both when the query fails and when it succeeds but gives no quote for the
    /// requested type.
    /// </summary>
    private static bool TryResult(EvaluationResult<LazyProviderSet> operationResult, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote quote)
    {
        if (operationResult.GetKind() == ResultState.Success)
        {
            OptionalValue<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quoteResult = TryGenerateQuote(tickerQuotesType, operationResult.Value);
            if (quoteResult.HasValue())
            {
                quote = quoteResult.Value;

                return true;
            }
        }

        quote = null;
        return false;
    }


    private static QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> GenerateQuotes(PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, LazyProviderSet providerSet)
    {
        switch (tickerQuotesType)
        {
            case PortfolioManager.TickerDataUtil.TickerQuotesType.EndOfDay:
                return new QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote>(providerSet.GetEndOfDaySnapshot().GetQuotes());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Realtime:
                return new QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote>(providerSet.GetRealtimeSnapshot().GetQuotes());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Tick:
                return new QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote>(providerSet.GetTickSnapshot().GetQuotes());
            default:
                // Types other than the three handled cases throw instead of returning an empty
                // series.
                throw new Exception(StringResolver.GetString(-997538358) + tickerQuotesType);
        }

    }

    private static OptionalValue<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> TryGenerateQuote(PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, LazyProviderSet providerSet)
    {
        switch (tickerQuotesType)
        {
            case PortfolioManager.TickerDataUtil.TickerQuotesType.EndOfDay:
                return ResultFactory.Upcast<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote, IOpenInterestQuote>(providerSet.GetLatestEndOfDayQuote());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Realtime:
                return ResultFactory.Upcast<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote, IRealtimeQuote>(providerSet.GetLatestRealtimeQuote());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Tick:
                return ResultFactory.Upcast<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote, IQuote>(providerSet.GetLatestTickQuote());
            default:
                throw new Exception(StringResolver.GetString(-997538358) + tickerQuotesType);
        }
    }


    public static void ApplyLatestQuotePrice(DataFeedFacade dataFeed, TradeBase tradeBase, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType)
    {
        if (TryGetQuote(dataFeed, tradeBase.Ticker.TickerKey, tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote readOnlyQuote))
        {
            // The price is applied only when the quote is no older than the buy time, so a quote
            // from before the purchase leaves the stored price unchanged.
            if (readOnlyQuote.DateTime >= tradeBase.BuyDateTime)
            {
                // Close is converted to a nullable decimal, so the stored price may end up null
                // even when a quote was found.
                tradeBase.TickerPrice = NullableDecimalConverter.TryToNullableDecimal(readOnlyQuote.Close);
                tradeBase.TickerPriceDateTime = readOnlyQuote.DateTime;
            }
        }
    }
}
