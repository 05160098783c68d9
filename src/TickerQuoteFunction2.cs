/*
 * Formula function GetQuote, which returns a ticker's quote of a requested type.
 * CreateEvaluateDelegate captures the business model state, so callers supply only the ticker and
 * the quote type. Evaluate checks its arguments, asks QuoteLoader using the state's data-feed
 * engine, and falls back to an empty quote.
 */
using System;
using PortfolioManager;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Core;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.TickerDataUtil.Quote;

public sealed class TickerQuoteFunction2 : IFunction {
    public static string Name => @"GetQuote";

    public static string Description => Strings.TickerQuoteMinMatchingEvaluateDescription;

    public static string[] ParameterNames => new string[] {
        Strings.TickerQuoteMinMatchingEvaluateParameter_Ticker,
        Strings.TickerQuoteMinMatchingEvaluateParameter_QuoteType
    };

    public static Delegate CreateEvaluateDelegate(IBusinessModelState businessModelState) {
        return new Func<ModelKey<TickerBaseObject>, TickerQuotesType, IReadOnlyQuote>(
            (ticker, quoteType) => Evaluate(businessModelState, ticker, quoteType));
    }

    public static IReadOnlyQuote Evaluate(IBusinessModelState businessModelState, ModelKey<TickerBaseObject> ticker, TickerQuotesType quoteType) {
        if (businessModelState == null) {
            throw new ArgumentNullException(nameof(businessModelState), StringResolver.GetString(-997499363));
        }

        if (ticker == null) {
            throw new ArgumentNullException(nameof(ticker), StringResolver.GetString(-997498205));
        }

        // A non-null but invalid key is reported with a localized general exception rather than an
        // argument exception.
        if (!ticker.IsValid) {
            throw new Exception(Strings.TickerQuoteMinMatchingEvaluateNotExist);
        }

        var tickerObjectId = new TickerObjectId(ticker);
        IReadOnlyQuote result;
        if (QuoteLoader.TryGetQuote(businessModelState.PortfolioManagerState.GetDataFeedEngine(), tickerObjectId, quoteType, out result)) {
            return result;
        }
        // When no quote is found, an empty quote of that type is returned instead of null or an
        // exception.
        return TickerQuoteHelper.EmptyQuoteFor(quoteType);
    }
}
