/*
 * Exposes a lazily built repository of T0 tickers that are not marked for deletion, typed as T1;
 * it holds either all such tickers or those of one market. The first GetTickers call runs the
 * query and wires three things: a factory that creates new items through the supplied delegate, a
 * deletion handler that publishes ReloadTicker, and a refresh binding on ReloadTickers. Deletion
 * here is soft: MarkSelectedForDeletion only sets flags, and the query criteria exclude flagged
 * tickers. OnRelevantChange refreshes the repository only if it has already been built.
 */
using System;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;

using Views;


/// <summary>
/// T0 is the concrete type that is created and filtered for, and T1 is the repository's element
/// type; T0 : T1 lets created tickers be stored as T1.
/// </summary>
public sealed class TickerCollection<T0, T1> : DataSourceBase
    where T0 : T1
    where T1 : TickerBaseObject
{
    /// <summary>
    /// Built on first access of Value, not in the constructor.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<T1>> _tickers;

    private readonly Func<UnitOfWork, T0> _createTicker;

    /// <summary>
    /// Initializes a new instance of the TickerCollection class.
    /// </summary>
    public TickerCollection(IUnitOfWorkProvider unitOfWork, bool subscribeToMessages, Func<UnitOfWork, T0> createTicker)
        : base(unitOfWork, subscribeToMessages)
    {
        _createTicker = createTicker;
        _tickers = CreateTickersLazy(unitOfWork);
        RegisterWeakListener(Views.ReloadRequestType.ReloadTickers);
    }

    /// <summary>
    /// Initializes a new instance of the TickerCollection class limited to the tickers of a market.
    /// </summary>
    public TickerCollection(IUnitOfWorkProvider unitOfWork, bool subscribeToMessages, MarketObject market, Func<UnitOfWork, T0> createTicker)
        : base(unitOfWork, subscribeToMessages)
    {
        _createTicker = createTicker;
        _tickers = CreateTickersByMarketLazy(unitOfWork, market);
        RegisterWeakListener(Views.ReloadRequestType.ReloadTickers);
    }

    private DeferredValue<IObjectRepository<T1>> CreateTickersLazy(IUnitOfWorkProvider unitOfWork)
    {
        return new DeferredValue<IObjectRepository<T1>>(() =>
        {
            // The criteria are a function of the unit of work, and the `is T0` test keeps the T1
            // repository limited to T0 instances.
            Func<UnitOfWork, CriteriaOperator> criteria = uow => (new XPQuery<T1>(uow)).TransformExpression(ticker => ticker.MarkedForDeletion == false && ticker is T0);
            IObjectRepository<T1> result = unitOfWork.GetObjectsByCriteria<T1>(criteria);
            // New T0 items added to the repository are created through the supplied delegate.
            result.AddMapping(typeof(T0), new ModelObjectFactory<T1>(CreateTicker));
            result.AddItemDeletedHandler(new EventHandler<ValueEventArgs<T1>>(OnTickerDeleted));
            BindRefresh(result, new[] { Views.ReloadRequestType.ReloadTickers });
            return result;
        });
    }

    private DeferredValue<IObjectRepository<T1>> CreateTickersByMarketLazy(IUnitOfWorkProvider unitOfWork, MarketObject market)
    {
        return new DeferredValue<IObjectRepository<T1>>(() =>
        {
            Func<UnitOfWork, CriteriaOperator> criteria = uow =>
                new XPQuery<T1>(uow).TransformExpression(ticker =>
                    ticker.MarkedForDeletion == false && ticker.MarketObject == market && ticker is T0);

            IObjectRepository<T1> result = unitOfWork.GetObjectsByCriteria<T1>(criteria);
            // Fetching the market with the new ticker's unit of work means the market assigned is
            // obtained through that same unit of work.
            result.AddMapping(typeof(T0), new ModelObjectFactory<T1>((uow, arguments) => { var tbo = _createTicker(uow);
                                                   tbo.MarketObject = GetModelObject<MarketObject>(uow, market);
                                                   return tbo; }));
            result.AddItemDeletedHandler(new EventHandler<ValueEventArgs<T1>>(OnTickerDeleted));
            BindRefresh(result, new[] { Views.ReloadRequestType.ReloadTickers });
            return result;
        });
    }

    private static void OnTickerDeleted(Object sender, ValueEventArgs<T1> e)
    {
        // Each ticker deleted from the repository is published so other views can react.
        MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTicker, new[] { e.GetValue().Symbol });
    }

    public IObjectRepository<T1> GetTickers()
    {
        return this._tickers.Value;
    }

    /// <summary>
    /// This method and the two below go through GetTickers, so calling any of them builds the
    /// repository.
    /// </summary>
    public IModelHolder<T1> GetTickerObjectSet()
    {
        return GetUnitOfWorkProvider().GetObjectSet<T1>(GetTickers());
    }

    public IObjectCollection<T1, T1> GetChildTickerCollection(T1 ticker)
    {
        return GetUnitOfWorkProvider().GetChildCollection<T1, T1>(GetTickers(), ticker);
    }

    public IModelCollection<T1, T1> GetNestedTickerCollection(T1 ticker)
    {
        return GetUnitOfWorkProvider().GetNestedCollection<T1, T1>(GetTickers(), ticker);
    }

    /// <summary>
    /// Marks all selected tickers for deletion and clears their selection.
    /// </summary>
    public void MarkSelectedForDeletion()
    {
        // Selected items are flagged and deselected in place and are not removed from the
        // collection here.
        foreach (T1 item in GetTickers().DatabaseModelObjectCollection)
        {
            if (item.IsSelected == false) continue;
            item.IsSelected = false;
            item.MarkedForDeletion = true;
        }
    }

    public override void OnRelevantChange()
    {
        // Checking HasValue avoids building the repository just to refresh a list that cannot
        // exist yet.
        if (_tickers.HasValue() == true)
        {
            GetTickers().Refresh();
        }
        // Raised even when the repository has not been built yet.
        RaiseChanged(this, System.EventArgs.Empty);
    }

    private T1 CreateTicker(UnitOfWork unitOfWork, Object[] args)
    {
        // Adapts the delegate to the factory signature; the arguments are ignored.
        return _createTicker(unitOfWork);
    }
}
