/// <summary>
/// Abstract feed base whose static DataFeedDataType property returns the Intraday data type
/// unconditionally.
/// </summary>
public abstract class IntradayFeedSource : StandardFeedBase
{
    public static PortfolioManager.DataFeed.Core.Plugin.DataFeedDataType DataFeedDataType
    {
        get
        {
            return PortfolioManager.DataFeed.Core.Plugin.DataFeedDataType.Intraday;
        }
    }
}
