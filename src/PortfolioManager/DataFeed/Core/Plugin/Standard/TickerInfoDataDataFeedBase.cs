/*
 * Base for historical feeds that look up descriptive data for one instrument rather than price
 * quotes.
 */
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.DataFeed.Core.Plugin.Standard
{
  public abstract class TickerInfoDataDataFeedBase : HistoricalDataFeedBase
  {
    public static ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return ExactDataFeedType.TickerInfoData;
      }
    }

    /// <summary>
    /// The result is optional, so an implementation can report that no data was found.
    /// </summary>
    public abstract OptionalValue<IDescribedTicker> GetTickerInfoData(InstrumentBase tickerInfo);
  }
}
