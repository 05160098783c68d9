/*
 * Base for event-driven tick feeds. Subclasses raise an event carrying tick quotes for a ticker
 * key, instead of returning ticks to a caller.
 */
using PortfolioManager.Core;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DataFeed.Core.Plugin.Setting.Common;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.DataFeed.Core.Plugin.EventDriven
{
  public abstract class TickDataFeedBase : IntradayDataSource
  {
    public delegate void TickQuotesHandler(object sender, TickQuotesEventArgs e);

    public event TickQuotesHandler TickQuotesReceived;

    /// <summary>
    /// Static, so the tick feed kind is known without an instance.
    /// </summary>
    public static ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return ExactDataFeedType.Tick;
      }
    }

    protected void OnTickQuotesReceived(TickerObjectId tickerKey, IQuote[] tickQuotes)
    {
      // Snapshotting the handler makes the null check and the call see the same subscriber list.
      var handler = this.TickQuotesReceived;
      if (handler != null)
      {
        var e = new TickQuotesEventArgs(tickerKey, tickQuotes);
        handler(this, e);
      }
    }
  }
}
