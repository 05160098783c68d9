/*
 * Exposes two formula functions, each publishing a static Name, Description and ParameterNames
 * plus a factory that turns a business model state into a typed delegate. The quote function asks
 * the data feed engine for a cached quote and falls back to an empty quote of the requested type
 * when none is found. The trade group function resolves a key through the session and hands the
 * found object to the business model cache, throwing when the key is invalid or unresolved.
 */
using System;

using PortfolioManager.DatabaseModel;
using PortfolioManager.BusinessModel;
using PortfolioManager.Formula.Core;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.TickerDataUtil.Quote;

public sealed class TickerQuoteFunction : IFunction
{
  public static String Name { get { return "IsMarketDataCached"; } }

  public static String Description { get { return "Checks to see if the requested market data is cached."; } }

  public static String[] ParameterNames { get { return new string[] { "Ticker", "OptionString", "QuotesType" }; } }

  public static System.Delegate CreateEvaluateDelegate(IBusinessModelState businessModelState)
  {
    // The lambda captures businessModelState, so a caller passes only ticker, option string and
    // quotes type, in the order given by ParameterNames.
    return new Func<String, String, TickerQuotesType, IReadOnlyQuote>((String ticker, String optionString, TickerQuotesType quotesType) => { return Evaluate(businessModelState, ticker, optionString, quotesType); });
  }

  public static IReadOnlyQuote Evaluate(IBusinessModelState businessModelState, String ticker, String optionString, TickerQuotesType quotesType)
  {
    if (businessModelState == null)
      throw new ArgumentNullException("businessModelState", "businessModelState is null.");

    if (String.IsNullOrEmpty(ticker))
      throw new ArgumentException("ticker is null or empty.", "ticker");

    if (String.IsNullOrEmpty(optionString))
      throw new ArgumentException("optionString is null or empty.", "optionString");

    IReadOnlyQuote quote;
    // TryGetQuote reports through its return value whether a quote was found; the out value is
    // used only when that is true.
    bool isMarkeDataCached = QuoteLoader.TryGetQuote(businessModelState.PortfolioManagerState.GetDataFeedEngine(), ticker, optionString, quotesType, out quote);
    if (isMarkeDataCached)
      return quote;
    else
      return TickerQuoteHelper.EmptyQuoteFor(quotesType);
  }
}

public sealed class TradeGroupFunction : IFunction
{
  public static String Name { get { return "GetQuickFaxTradeGroup"; } }

  public static String Description { get { return "Gets the Quick Fax trade group."; } }

  public static String[] ParameterNames { get { return new string[] { "DefaultTradeGroup" }; } }

  public static System.Delegate CreateEvaluateDelegate(IBusinessModelState businessModelState)
  {
    // The closure binds businessModelState, leaving the default trade group key as the delegate's
    // only argument.
    return new Func<ModelKey<TradeGroupObject>, TradeGroup>((ModelKey<TradeGroupObject> defaultTradeGroup) => { return Evaluate(businessModelState, defaultTradeGroup); });
  }

  public static TradeGroup Evaluate(IBusinessModelState businessModelState, ModelKey<TradeGroupObject> defaultTradeGroup)
  {
    if (businessModelState == null)
      throw new ArgumentNullException("businessModelState", "businessModelState is null.");

    if (defaultTradeGroup == null)
      throw new ArgumentNullException("defaultTradeGroup", "defaultTradeGroup is null.");

    // An invalid key is rejected before any session lookup is attempted.
    if (!defaultTradeGroup.IsValid)
      throw new Exception("defaultTradeGroup is not valid.");

    TradeGroupObject tradeGroup;
    // A found object is passed to GetOrCreateTradeGroup together with the state, so the result
    // comes from the business model cache rather than straight from the session.
    if (businessModelState.Session.TryGetObject<TradeGroupObject>(defaultTradeGroup, out tradeGroup))
      return businessModelState.BusinessModelCache.GetOrCreateTradeGroup(businessModelState, tradeGroup);

    // Reaching here means the session had no object for the key, and the key's Oid is put in the
    // message.
    throw new Exception("Trade group not found: " + defaultTradeGroup.Oid);
  }
}
