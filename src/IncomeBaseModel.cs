/*
 * Wraps a stored income record as an abstract business model. Its dates, flags and quantity come
 * straight from the record, while its related ticker, market, assigned quantities, payouts and
 * trades are built lazily as models. The ticker and market come from the shared business-model
 * cache, and the other three are constructed per instance on first access. Money values are fixed
 * at construction in the ticker's currency, and the return figure is computed on first read. When
 * the object moves to a dispatcher thread, only related models that already exist are attached.
 */
using System;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public abstract class IncomeBaseModel : BusinessModelItem
{
    #region Fields

    private readonly IncomeBaseObject _incomeBaseObject;

    /// <summary>
    /// Each deferred value runs its factory on the first read of Value; HasValue lets
    /// OnTransitionFromThread tell models already created from untouched ones.
    /// </summary>
    private DeferredValue<StockTicker> _stockTickerBusinessModel;
    private DeferredValue<Market> _marketBusinessModel;
    private DeferredValue<AssignedQuantityPosition> _assignedIncomeQuantitiesBusinessModel;
    private DeferredValue<IncomeBasePayouts> _payoutsBusinessModel;
    private DeferredValue<TradesList> _tradeBusinessModel;

    private readonly Money _ratePerUnit;
    private readonly Money _incomeAmount;

    #endregion

    #region Constructors

    protected IncomeBaseModel(IBusinessModelState businessModelState, IncomeBaseObject incomeBaseObject) : base(businessModelState)
    {
        _incomeBaseObject = incomeBaseObject;
        _stockTickerBusinessModel = new DeferredValue<StockTicker>(() => BusinessModelState.BusinessModelCache.GetOrCreateStockTicker(BusinessModelState, IncomeBaseObject.StockTickerObject));
        _marketBusinessModel = new DeferredValue<Market>(() => BusinessModelState.BusinessModelCache.GetOrCreateMarket(BusinessModelState, IncomeBaseObject.StockTickerObject.MarketObject));
        _assignedIncomeQuantitiesBusinessModel = new DeferredValue<AssignedQuantityPosition>(() => new AssignedQuantityPosition(BusinessModelState, IncomeBaseObject.AssignedIncomeQuantityObjects, IncomeBaseObject.StockTickerObject.CurrencyObject));
        _payoutsBusinessModel = new DeferredValue<IncomeBasePayouts>(() => new IncomeBasePayouts(BusinessModelState, IncomeBaseObject, IncomeBaseObject.StockTickerObject.CurrencyObject));
        _tradeBusinessModel = new DeferredValue<TradesList>(() => new TradesList(BusinessModelState, IncomeBaseObject.StockTickerObject.CurrencyObject, IncomeBaseObject.OpenShareTradeObjects));

        // Reading StockTicker.Currency here forces the ticker deferred value to resolve during
        // construction, so the ticker model exists before any other property is used.
        _ratePerUnit = new Money(StockTicker.Currency, IncomeBaseObject.RatePerUnit);
        _incomeAmount = new Money(StockTicker.Currency, IncomeBaseObject.NetIncomeAmount);

        // Rate per unit divided by the weighted average cost basis price of the assigned
        // quantities, as a percentage; a null quotient stays null through the multiply. Example: a
        // rate of 0.50 and a cost basis of 25.00 give 0.02 times 100, so 2.
        _averagePercentReturnOnInvestment = new DeferredValue<decimal?>(() => DecimalMath.SafeDivideNullable((decimal?)RatePerUnit, (decimal?)AssignedIncomeQuantities.WeightedAverageCostBasisPrice) * 100);
    }
    #endregion

    #region Properties
    public IncomeBaseObject IncomeBaseObject
    {
        get { return _incomeBaseObject; }
    }
    public StockTicker StockTicker
    {
        get { return _stockTickerBusinessModel.Value; }
    }
    public Market Market
    {
        get { return _marketBusinessModel.Value; }
    }
    public AssignedQuantityPosition AssignedIncomeQuantities
    {
        get { return _assignedIncomeQuantitiesBusinessModel.Value; }
    }
    public IncomeBasePayouts Payouts
    {
        get { return _payoutsBusinessModel.Value; }
    }
    
    public TradesList Trades
    {
        get { return _tradeBusinessModel.Value; }
    }
    public bool IsPayedOut { get { return IncomeBaseObject.IsPayedOut; } }

    public bool IsReinvested { get { return IncomeBaseObject.IsReinvested; } }

    public DateTime ExIncomeDate { get { return IncomeBaseObject.ExIncomeDate; } }

    public DateTime IncomePaymentDate { get { return IncomeBaseObject.IncomePaymentDate; } }

    public IncomeType IncomeType { get { return IncomeBaseObject.IncomeType; } }

    public decimal Quantity { get { return IncomeBaseObject.Quantity; } }

    public Money RatePerUnit { get { return _ratePerUnit; } }

    public Money NetIncomeAmount { get { return _incomeAmount; } }


    private DeferredValue<decimal?> _averagePercentReturnOnInvestment;
    public decimal? AveragePercentReturnOnInvestment { get { return _averagePercentReturnOnInvestment.Value; } }

    #endregion

    #region Methods
    /// <summary>
    /// Two incomes are equal only when their runtime types match exactly and their stored objects
    /// share the same TypeSafeIncomeBaseObjectID.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj != null && GetType() == obj.GetType())
        {
            IncomeBaseModel income = (IncomeBaseModel) obj;
            return IncomeBaseObject.TypeSafeIncomeBaseObjectID == income.IncomeBaseObject.TypeSafeIncomeBaseObjectID;
        }
        return false;
    }
    public override int GetHashCode()
    {
        return IncomeBaseObject.Oid.GetHashCode();
    }
    /// <summary>
    /// Each HasValue check keeps attaching from forcing a related model into existence, so only
    /// models already built are attached to the dispatcher, after the base class does its own
    /// transition.
    /// </summary>
    protected override void OnTransitionFromThread(System.Windows.Threading.Dispatcher dispatcher, System.Runtime.CompilerServices.ConditionalWeakTable<IDispatcherAware, object> state)
    {
        base.OnTransitionFromThread(dispatcher, state);
        if (_marketBusinessModel.HasValue())
        {
            this.Market.Attach(dispatcher, state);
        }
        if (_stockTickerBusinessModel.HasValue())
        {
            this.StockTicker.Attach(dispatcher, state);
        }
        if (_tradeBusinessModel.HasValue())
        {
            this.Trades.Attach(dispatcher, state);
        }
        if (_payoutsBusinessModel.HasValue())
        {
            _payoutsBusinessModel.Value.Attach(dispatcher, state);
        }
    }
    #endregion
}
