/*
 * Base for pull-style realtime feeds that return realtime quotes for an instrument and time range
 * on request.
 */
using System;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.DataFeed.Core.Plugin.Standard
{
  public abstract class RealtimeDataFeedBase : IntradayFeedSource
  {
    public static ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return ExactDataFeedType.Realtime;
      }
    }

    /// <summary>
    /// lastQuote is an optional value that may be empty.
    /// </summary>
    public abstract IRealtimeQuote[] GetQuotes(InstrumentBase tickerInfo, OptionalValue<IRealtimeQuote> lastQuote, DateTime begin, DateTime end);
  }
}
