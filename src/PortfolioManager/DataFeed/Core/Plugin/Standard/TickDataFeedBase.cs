/*
 * Base for pull-style tick feeds whose implementations return ticks for an instrument between two
 * times.
 */
using System;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.DataFeed.Core.Plugin.Standard
{
  public abstract class TickDataFeedBase : IntradayFeedSource
  {
    public static ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return ExactDataFeedType.Tick;
      }
    }

    /// <summary>
    /// lastTick is optional and may carry no tick.
    /// </summary>
    public abstract IQuote[] GetTicks(InstrumentBase tickerInfo, OptionalValue<IQuote> lastTick, DateTime begin, DateTime end);
  }
}
