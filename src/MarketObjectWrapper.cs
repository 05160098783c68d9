using PortfolioManager.DatabaseModel;

/// <summary>
/// Type-safe key of a market (explicit conversion from <see cref="MarketObject"/>), used to tell
/// which feeds and tickers belong to the same market.
/// </summary>
public sealed class MarketObjectWrapper : ModelKey<MarketObject>
{
    private MarketObjectWrapper(MarketObject marketObject) : base(marketObject)
    {
    }

    public static explicit operator MarketObjectWrapper(MarketObject marketObject)
    {
        return new MarketObjectWrapper(marketObject);
    }
}
