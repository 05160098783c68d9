/*
 * Base for pull-style end-of-day feeds that return open-interest quotes for an instrument over a
 * date range when asked.
 */
using System;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.DataFeed.Core.Plugin.Standard
{
  public abstract class EndOfDayDataFeedBase : HistoricalDataFeedBase
  {
    public static ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return ExactDataFeedType.EndOfDay;
      }
    }

    /// <summary>
    /// lastQuote is optional and may hold no value.
    /// </summary>
    public abstract IOpenInterestQuote[] GetQuotes(InstrumentBase tickerInfo, OptionalValue<IOpenInterestQuote> lastQuote, DateTime begin, DateTime end);
  }
}
