/// <summary>
/// Carries a batch of end-of-day quotes together with the ticker object they came from.
/// </summary>
public sealed class EndOfDayQuotesEventArgs : System.EventArgs {
   private readonly TickerObjectId source;
   private readonly IOpenInterestQuote[] endOfDayQuotes;

   public EndOfDayQuotesEventArgs(TickerObjectId source, IOpenInterestQuote[] endOfDayQuotes) {
      this.source = source;
      this.endOfDayQuotes = endOfDayQuotes;
   }

   public TickerObjectId GetSource() {
      return source;
   }

   public IOpenInterestQuote[] EndOfDayQuotes {
      get {
         return endOfDayQuotes;
      }
   }
}
