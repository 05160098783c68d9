/*
 * Wraps one assigned income quantity record as a business model item, exposing its quantity
 * directly and building its trades list and income base model through deferred values. The
 * constructor stores the record and only then calls InitializeCaches, since both factory lambdas
 * read AssignedIncomeQuantityObject. When the item moves to a dispatcher thread, only the related
 * models that have already been produced are attached along with it.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using PortfolioManager.BusinessModel;

public sealed class AssignedIncomeModel : BusinessModelItem
{
	#region Member Variables
	private readonly AssignedIncomeQuantityObject _assignedIncomeQuantityObject;

	private DeferredValue<TradesList> _trades;
	private DeferredValue<IncomeBaseModel> _incomeBase;
	#endregion

	#region Constructors
	public AssignedIncomeModel(IBusinessModelState businessModelState, AssignedIncomeQuantityObject assignedIncomeQuantityObject)
		: base(businessModelState)
	{
		_assignedIncomeQuantityObject = assignedIncomeQuantityObject;

		InitializeCaches();
	}

	/// <summary>
	/// Swaps in new deferred values holding factory lambdas. Because the method is public, a later
	/// call replaces the earlier deferred values, so results already produced are no longer
	/// returned by Trades or IncomeBase.
	/// </summary>
	public void InitializeCaches()
	{
		_trades = new DeferredValue<TradesList>(() =>
		{
			TradesList trades = new TradesList(BusinessModelState, AssignedIncomeQuantityObject.IncomeBaseObject.StockTickerObject.CurrencyObject, ChartSeriesFactory.Yield<OpenTradeBaseObject>(AssignedIncomeQuantityObject.OpenTradeBaseObject));

			// The list is seeded with this record's open trade and then narrowed to that trade's
			// ID. The filter is added before ApplyFilters so that call acts on it.
			trades.AddWhereOpenTradeIDFilter(AssignedIncomeQuantityObject.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
			trades.ApplyFilters();

			return (trades);
		});

		_incomeBase = new DeferredValue<IncomeBaseModel>(() => BusinessModelState.BusinessModelCache.GetOrCreateIncomeBase(BusinessModelState, AssignedIncomeQuantityObject.IncomeBaseObject));
	}
	#endregion

	#region Properties
	public AssignedIncomeQuantityObject AssignedIncomeQuantityObject
	{
		get { return _assignedIncomeQuantityObject; }
	}

	public TradesList Trades
	{
		get { return _trades.Value; }
	}

	public IncomeBaseModel IncomeBase
	{
		get { return _incomeBase.Value; }
	}

	public Decimal Quantity
	{
		get { return AssignedIncomeQuantityObject.Quantity; }
	}
	#endregion

	#region Methods
	public override Boolean Equals(Object obj)
	{
		// Equal only to another AssignedIncomeModel whose typed quantity record ID matches. Null
		// or any other runtime type gives false.
		if ((obj != null) && (GetType() == obj.GetType()))
		{
			AssignedIncomeModel other = (AssignedIncomeModel)obj;

			return AssignedIncomeQuantityObject.TypeSafeAssignedIncomeQuantityObjectID == other.AssignedIncomeQuantityObject.TypeSafeAssignedIncomeQuantityObjectID;
		}

		return false;
	}

	public override Int32 GetHashCode()
	{
		return (AssignedIncomeQuantityObject.Oid.GetHashCode());
	}

	protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, Object> state)
	{
		// Base handling runs first. After that, a related model is attached only when HasValue
		// reports it is present, so the property getters are read only for values that already
		// exist.
		base.OnTransitionFromThread(dispatcher, state);

		if (_trades.HasValue())	// LARGE_ARTIFICIAL_TRANSITION_OPTIMIZATION
			this.Trades.Attach(dispatcher, state);
		if (_incomeBase.HasValue())	// LARGE_ARTIFICIAL_TRANSITION_OPTIMIZATION
			this.IncomeBase.Attach(dispatcher, state);
	}
	#endregion
}
