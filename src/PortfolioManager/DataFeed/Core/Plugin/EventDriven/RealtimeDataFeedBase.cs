/*
 * Base for event-driven realtime feeds. Subclasses call the protected raiser whenever realtime
 * quotes arrive, and listeners receive them through the event.
 */
using PortfolioManager.Core;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DataFeed.Core.Plugin.Setting.Common;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.DataFeed.Core.Plugin.EventDriven
{
  public abstract class RealtimeDataFeedBase : IntradayDataSource
  {
    public delegate void RealtimeQuotesHandler(object sender, RealtimeQuotesEventArgs e);

    public event RealtimeQuotesHandler RealtimeQuotesReceived;

    /// <summary>
    /// Static, so the realtime feed kind is available from the type itself.
    /// </summary>
    public static ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return ExactDataFeedType.Realtime;
      }
    }

    protected void OnRealtimeQuotesReceived(TickerObjectId tickerKey, IRealtimeQuote[] realtimeQuotes)
    {
      // The local copy guards against a subscriber leaving between the null check and the
      // invocation; with no subscribers, no event args are built.
      var handler = this.RealtimeQuotesReceived;
      if (handler != null)
      {
        var e = new RealtimeQuotesEventArgs(tickerKey, realtimeQuotes);
        handler(this, e);
      }
    }
  }
}
