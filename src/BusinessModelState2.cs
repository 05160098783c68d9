/*
 * Bundles the state a business model works against: the view context and lazy data session come
 * from the caller, while the cache, quote settings, money converter, trade filter and date range
 * are built here. Every field is readonly and exposed only through a getter, so the references
 * stay fixed after construction, though the objects behind them can still change. The cache is
 * built on the same session this state holds, so both use one data context.
 */
using System;

public sealed class BusinessModelState2 : PortfolioManager.BusinessModel.IBusinessModelState
{
    private readonly ViewContext2 viewContext;
    private readonly LazyDataContext session;
    private readonly BusinessModelCache2 businessModelCache;
    private readonly ICurrencyConverter currencyConverter;
    private readonly ITickerQuotesOptions options;
    private readonly TradeFilter tradeFilterList;
    private readonly DateRange dataRange;

    public BusinessModelState2(ViewContext2 managerState,
        LazyDataContext session)
    {
        this.viewContext = managerState;
        this.session = session;
        this.businessModelCache = new BusinessModelCache2(session);
        this.options = new TickerQuotesSettings();
        this.currencyConverter = new MoneyConverter();
        // The filter starts with no sources, from an empty descriptor array.
        this.tradeFilterList = new TradeFilter(Array.Empty<SourceDescriptor>());
        // Both dates start null, so Duration is null and IsOrdered returns false until dates are
        // applied.
        this.dataRange = new DateRange();
    }

    public ViewContext2 PortfolioManagerState
    {
        get
        {
            return this.viewContext;
        }
    }

    public LazyDataContext Session
    {
        get
        {
            return this.session;
        }
    }

    public BusinessModelCache2 BusinessModelCache
    {
        get
        {
            return this.businessModelCache;
        }
    }

    public ICurrencyConverter CurrencyConverter
    {
        get
        {
            return this.currencyConverter;
        }
    }

    public ITickerQuotesOptions Options
    {
        get
        {
            return this.options;
        }
    }

    public TradeFilter TradeFilterList
    {
        get
        {
            return this.tradeFilterList;
        }
    }

    public DateRange DataRange
    {
        get
        {
            return this.dataRange;
        }
    }
}
