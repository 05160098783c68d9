/// <summary>
/// Base for event-driven feed plugins of the intraday data type. Subclasses must supply StartFeed
/// and StopFeed. A one-shot flag records a reset request: Reset raises it and ConsumeResetRequest
/// clears it.
/// </summary>
public abstract class IntradayDataSource : EventDrivenFeedPlugin {
  private readonly OneShotFlag resetRequested;

  public IntradayDataSource() {
    // The flag is created with false, so a new source starts without a raised reset request.
    this.resetRequested = new OneShotFlag(false);
  }

  public static PortfolioManager.DataFeed.Core.Plugin.DataFeedDataType DataFeedDataType {
    get {
      return PortfolioManager.DataFeed.Core.Plugin.DataFeedDataType.Intraday;
    }
  }

  public abstract void StartFeed();

  public bool ConsumeResetRequest() {
    return this.resetRequested.TryReset();
  }

  public void Reset() {
    this.resetRequested.TrySet();
  }

  public abstract void StopFeed();
}
