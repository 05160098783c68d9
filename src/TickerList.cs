using System.Collections.Generic;
using PortfolioManager.BusinessModel;

/// <summary>
/// A list of tickers (e.g. those of a watch list) as business model items.
/// </summary>
public sealed class TickerList : BusinessModelCollection<TickerBase>
{
    public TickerList(IBusinessModelState businessModelState, IEnumerable<TickerBase> tickers)
        : base(businessModelState)
    {
        AddRange(tickers);
    }
}
