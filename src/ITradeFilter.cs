using System.Collections.Generic;
using PortfolioManager.BusinessModel;

/// <summary>
/// The filter a trade view applies: its sources grouped by kind, the trade filter mode and the
/// date range source.
/// </summary>
public interface ITradeFilter
{
    TradeFilterModeType TradeFilterMode();

    SourceDescriptor DataRangeFilter();

    IEnumerable<SourceDescriptor> AllFilters();

    IReadOnlyDictionary<SourceDescriptor.SourceKind, IReadOnlyCollection<SourceDescriptor>> FilterMap();

    bool HasFilters(SourceDescriptor.SourceKind kind);

    TradeFilter Clone();
}
