/*
 * Base for event-driven end-of-day feeds that push open-interest quotes to subscribers through an
 * event rather than returning them from a call.
 */
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin.Setting;

namespace PortfolioManager.DataFeed.Core.Plugin.EventDriven
{
  public abstract class EndOfDayDataFeedBase : HistoricalFeedBase
  {
    public delegate void EndOfDayQuotesHandler(object sender, EndOfDayQuotesEventArgs e);

    public event EndOfDayQuotesHandler EndOfDayQuotesReceived;

    /// <summary>
    /// Static, so the feed kind can be read from the type without creating an instance.
    /// </summary>
    public static ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return ExactDataFeedType.EndOfDay;
      }
    }

    protected void OnEndOfDayQuotesReceived(TickerObjectId tickerKey, IOpenInterestQuote[] endOfDayQuotes)
    {
      // Copying the delegate to a local keeps it from turning null if the last subscriber detaches
      // between the check and the call.
      var handler = this.EndOfDayQuotesReceived;
      if (handler != null)
      {
        var e = new EndOfDayQuotesEventArgs(tickerKey, endOfDayQuotes);
        handler(this, e);
      }
    }
  }
}
