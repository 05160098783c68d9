using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// The tickers of one market as business model items.
/// </summary>
public sealed class TickerCollection2 : BusinessModelCollection<TickerBase>
{
    public TickerCollection2(IBusinessModelState businessModelState, MarketObject marketObject)
        : base(businessModelState)
    {
        AddRange(marketObject.TickerBaseObjects.Select(a => businessModelState.BusinessModelCache.GetOrCreateTicker(businessModelState, a)));
    }
}
