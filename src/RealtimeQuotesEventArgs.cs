/*
 * Carries the ticker id a batch of realtime quotes came from and the quote array, both fixed at
 * construction, with the array returned as it was passed in.
 */
using PortfolioManager.DatabaseModel;

public sealed class RealtimeQuotesEventArgs : System.EventArgs {
   private readonly TickerObjectId source;
   private readonly IRealtimeQuote[] realtimeQuotes;

   public RealtimeQuotesEventArgs(TickerObjectId source, IRealtimeQuote[] realtimeQuotes) {
      this.source = source;
      this.realtimeQuotes = realtimeQuotes;
   }

   public TickerObjectId GetSource() {
      return source;
   }

   public IRealtimeQuote[] RealtimeQuotes {
      get {
         return realtimeQuotes;
      }
   }
}
