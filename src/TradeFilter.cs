/*
 * Holds trade filters grouped by source kind, along with the current trade status mode and the
 * latest data range filter. Every source passes through AddFilter, which updates the mode or the
 * data range where relevant and then stores the source in the dependency tree. For the
 * TradeStatus, Ticker, Position, Instrument and DataRange kinds, the old entry is removed before
 * the new one is added. Sources of other kinds are added without any removal.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;

public sealed class TradeFilter : ITradeFilter
{
	private TradeFilterModeType tradeFilterMode;

	private SourceDescriptor dataRangeFilter;

	private readonly PropertyDependencyTree<SourceDescriptor.SourceKind, SourceDescriptor> filters;

	public TradeFilter(params SourceDescriptor[] sources)
	{
		filters = new PropertyDependencyTree<SourceDescriptor.SourceKind, SourceDescriptor>();
		// The mode stays All until a TradeStatus source is added.
		SetTradeFilterMode(TradeFilterModeType.All);
		foreach (SourceDescriptor source in sources)
		{
			AddFilter(source);
		}
	}

	public TradeFilterModeType TradeFilterMode()
	{
		return tradeFilterMode;
	}

	private void SetTradeFilterMode(TradeFilterModeType mode)
	{
		tradeFilterMode = mode;
	}

	public SourceDescriptor DataRangeFilter()
	{
		return dataRangeFilter;
	}

	private void SetDataRangeFilter(SourceDescriptor source)
	{
		dataRangeFilter = source;
	}

	public IEnumerable<SourceDescriptor> AllFilters()
	{
		// Flattens the per-kind groups into one sequence of sources.
		return FilterMap().Values.SelectMany(group => group);
	}

	public IReadOnlyDictionary<SourceDescriptor.SourceKind, IReadOnlyCollection<SourceDescriptor>> FilterMap()
	{
		return filters;
	}

	public bool HasFilters(SourceDescriptor.SourceKind kind)
	{
		return filters.ContainsKey(kind);
	}

	public void AddFilterRange(IEnumerable<SourceDescriptor> sources)
	{
		foreach (SourceDescriptor source in sources)
		{
			AddFilter(source);
		}
	}

	public void AddFilter(SourceDescriptor source)
	{
		if (source.GetKind() == SourceDescriptor.SourceKind.TradeStatus)
		{
			SetTradeFilterMode(source.GetFilterMode());
		}
		if (source.GetKind() == SourceDescriptor.SourceKind.DataRange)
		{
			SetDataRangeFilter(source);
		}
		if (source.GetKind() == SourceDescriptor.SourceKind.TradeStatus || source.GetKind() == SourceDescriptor.SourceKind.Ticker || source.GetKind() == SourceDescriptor.SourceKind.Position || source.GetKind() == SourceDescriptor.SourceKind.Instrument || source.GetKind() == SourceDescriptor.SourceKind.DataRange)
		{
			filters.Remove(source.GetKind());
			filters.Add(source.GetKind(), source);
			return;
		}
		filters.Add(source.GetKind(), source);
	}

	public TradeFilter Clone()
	{
		// Re-adding each source through AddFilter also restores the clone's data range, and its
		// mode when a TradeStatus source is present.
		TradeFilter clone = new TradeFilter();
		clone.SetTradeFilterMode(TradeFilterMode());
		foreach (SourceDescriptor source in FilterMap().SelectMany(pair => pair.Value))
		{
			clone.AddFilter(source);
		}
		return clone;
	}
}
