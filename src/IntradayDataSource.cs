public abstract class IntradayDataSource : EventDrivenFeedPlugin {
  private readonly OneShotFlag busyFlag;

  public IntradayDataSource() {
    this.busyFlag = new OneShotFlag(false);
  }

  public static PortfolioManager.DataFeed.Core.Plugin.DataFeedDataType DataFeedDataType {
    get {
      return PortfolioManager.DataFeed.Core.Plugin.DataFeedDataType.Intraday;
    }
  }

  public abstract void StartFeed();

  /// <summary>
  /// Delegates to TryReset on the flag; the flag's own return value decides the result.
  /// </summary>
  public bool IsBusy() {
    return this.busyFlag.TryReset();
  }

  /// <summary>
  /// Calls TrySet on the flag, so Reset sets it rather than clearing it.
  /// </summary>
  public void Reset() {
    this.busyFlag.TrySet();
  }

  public abstract void StopFeed();
}
