using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Adds nothing to its base collection of trading-hours period models but the loading of a
/// template's periods.
/// </summary>
public sealed class TradingHoursRequestFactory : BusinessModelCollection<MarketTradingHoursPeriodModel>
{
    public TradingHoursRequestFactory(IBusinessModelState businessModelState, IEnumerable<MarketTradingHoursPeriodObject> periodObjects)
        : base(businessModelState)
    {
        AddRange(periodObjects.Select(a => businessModelState.BusinessModelCache.GetOrCreateMarketTradingHoursPeriod(businessModelState, a)));
    }
}
