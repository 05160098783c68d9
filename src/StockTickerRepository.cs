/*
 * Collection of StockTicker business objects, built either from ready-made objects or from stored
 * ticker records. Each stored record is looked up or created through the state's business-model
 * cache.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;



public sealed class StockTickerRepository : BusinessModelCollection<StockTicker>
{
	public StockTickerRepository(IBusinessModelState parBusinessModelState, IEnumerable<StockTicker> parBusinessModelObjectList)
		: base(parBusinessModelState)
	{
		AddRange(parBusinessModelObjectList);

		CreateBindableCollections();
	}

	/// <summary>
	/// Builds the list from stored tickers, each through the state's cache.
	/// </summary>
	public StockTickerRepository(IBusinessModelState parBusinessModelState, IEnumerable<StockTickerObject> parValue)
		: this(parBusinessModelState, getEnumerableResult(parBusinessModelState, parValue))
	{
	}

	private static SortableBindingList<StockTickerObject> getUnitOfWorkCollection(IBusinessModelState parBusinessModelState)
	{
		return parBusinessModelState.Session.GetStockTickerCollection().GetTickers().DatabaseModelObjectCollection;
	}

	private static IEnumerable<StockTicker> getEnumerableResult(IBusinessModelState parBusinessModelState, IEnumerable<StockTickerObject> parValue)
	{
		// Select is lazy, so the mapping runs once for each record when AddRange in the other
		// constructor enumerates it.
		return parValue.Select(variable => parBusinessModelState.BusinessModelCache.GetOrCreateStockTicker(parBusinessModelState, variable));
	}

	private void CreateBindableCollections()
	{
	}

	public void ApplyDividendFilter()
	{
		// Keeps only tickers that have both an ex-dividend date and a per-unit dividend rate; a
		// ticker missing either value is filtered out.
		AddFilter(obj => obj.ExDividendDate != null && obj.DividendRatePerUnit != null);
	}
}
