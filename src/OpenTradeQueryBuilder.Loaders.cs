/*
 * Builds the XPO queries, criteria and factories used to load a user's open trades and to create
 * new ones. QueryOpenTrades turns a filter on closing quantities, and optionally one on symbols,
 * into a query for the open trades those closings belong to. The nested holder classes keep a
 * user, income, session or flag in fields and expose methods that are handed as delegates to
 * UnitOfWorkList, IObjectRepository or a trade mapping. Those delegates receive a unit of work and
 * build criteria, queries or new trades in it, while each factory creates one trade type and
 * passes it to InitializeNewOpenTrade. OnRelevantChange refreshes whichever trade lists are
 * present and then raises the change event.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

public sealed partial class OpenTradeQueryBuilder : DataSourceBase
{
    /// <summary>
    /// Returns a deferred query: nothing runs against the database here. Each close quantity that
    /// passes the filters yields its open trade, and no Distinct is applied, so an open trade
    /// closed by two matching quantities appears twice. closeFilter is used in both branches and
    /// must not be null; inTransaction is passed through to every XPQuery built here.
    /// </summary>
    private static IQueryable<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> QueryOpenTrades(DevExpress.Xpo.UnitOfWork session, bool inTransaction, System.Linq.Expressions.Expression<System.Func<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject, bool>> closeFilter, System.Linq.Expressions.Expression<System.Func<global::PortfolioManager.DatabaseModel.SymbolObject, bool>> symbolFilter)
    {
        XPQuery<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject> closeQuery = new XPQuery<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject>(session, inTransaction);
        IQueryable<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> result;
        // The symbol join is built only when a symbol filter is given; otherwise the close filter
        // is applied directly.
        if (symbolFilter != null)
        {
            // Both filters are turned into conditions on CloseQuantityHolder, given the original
            // parameter and a lambda to the matching holder field, so they can be combined with
            // And over the joined rows.
            Expression<Func<CloseQuantityHolder, bool>> closeCondition = ExpressionComposer.ReplaceParameterWithLambda<Func<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject, bool>, Func<CloseQuantityHolder, bool>, Func<CloseQuantityHolder, global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject>>(
                closeFilter, closeFilter.Parameters[0], (CloseQuantityHolder holder) => holder.CloseQuantity);
            Expression<Func<CloseQuantityHolder, bool>> symbolCondition = ExpressionComposer.ReplaceParameterWithLambda<Func<global::PortfolioManager.DatabaseModel.SymbolObject, bool>, Func<CloseQuantityHolder, bool>, Func<CloseQuantityHolder, global::PortfolioManager.DatabaseModel.SymbolObject>>(
                symbolFilter, symbolFilter.Parameters[0], (CloseQuantityHolder holder) => holder.Symbol);
            // The symbol query uses the same session and inTransaction flag as closeQuery, so both
            // sides of the join read the same unit of work.
            var symbolQuery = new XPQuery<global::PortfolioManager.DatabaseModel.SymbolObject>(session, inTransaction);
            // The join key is an anonymous type of upper-cased ticker symbol and market, and keys
            // match only when both members are equal: a close on ticker "abc" in market M matches
            // a SymbolObject "ABC" in M, but not "ABC" in another market.
            IQueryable<CloseQuantityHolder> joined = closeQuery.Join(
                    symbolQuery,
                    close => new
                    {
                        Symbol = close.CloseTradeBaseObject.TickerBaseObject.Symbol.ToUpper(),
                        MarketObject = close.CloseTradeBaseObject.TickerBaseObject.MarketObject
                    },
                    symbol => new
                    {
                        Symbol = symbol.TickerSymbol.ToUpper(),
                        MarketObject = symbol.MarketObject
                    },
                    (close, symbol) => new CloseQuantityHolder
                    {
                        CloseQuantity = close,
                        Symbol = symbol
                    })
                .Where(ExpressionComposer.And(closeCondition, symbolCondition));
            // Walks from each surviving close quantity through its open quantity to the open
            // trade.
            result = joined.Select(holder => holder.CloseQuantity.OpenTradeQuantityObject.OpenTradeBaseObject);
        }
        else
        {
            // Without a symbol filter, only the close filter narrows the close quantities.
            IQueryable<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject> filtered = closeQuery.Where(closeFilter);
            result = filtered.Select(close => close.OpenTradeQuantityObject.OpenTradeBaseObject);
        }
        return result;
    }

    /// <summary>
    /// Each list is refreshed only when HasValue reports it present. The full list is reached
    /// through GetAllOpenTrades, the others through Value. RaiseChanged is called once the Refresh
    /// calls have returned.
    /// </summary>
    public override void OnRelevantChange()
    {
        // Pending trades are not refreshed directly; refreshing the full open-trade
        // list stands in for that.
        if (AllOpenTrades.HasValue())
        {
            GetAllOpenTrades().Refresh();
        }

        if (ShareTrades.HasValue())
        {
            ShareTrades.Value.Refresh();
        }

        if (MarginTrades.HasValue())
        {
            MarginTrades.Value.Refresh();
        }

        if (ForexTrades.HasValue())
        {
            ForexTrades.Value.Refresh();
        }

        RaiseChanged(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Uses ReloadOpenTrades, the same request type that AllOpenTradesContext binds its repository
    /// to.
    /// </summary>
    private void RequestReload()
    {
        MarkForRefresh(Views.ReloadRequestType.ReloadOpenTrades);
    }

    /// <summary>
    /// Row type produced by the close/symbol join; the rewritten filters and the final projection
    /// read its two fields.
    /// </summary>
    private sealed class CloseQuantityHolder
    {
        public CloseTradeQuantityObject CloseQuantity;

        public SymbolObject Symbol;
    }

    /// <summary>
    /// Pairs an open trade with a symbol in one row.
    /// </summary>
    private sealed class OpenTradeSymbolHolder
    {
        public OpenTradeBaseObject OpenTrade;

        public SymbolObject Symbol;
    }

    /// <summary>
    /// Builds criteria matching trades whose owning user has the Oid of User; User must be set
    /// first, or reading its Oid throws.
    /// </summary>
    private sealed class ShareTradesCriteriaContext
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;
#pragma warning restore 649

        /// <summary>
        /// Compares against the Oid value rather than the object, so the session argument is not
        /// read.
        /// </summary>
        internal CriteriaOperator BuildCriteria(UnitOfWork session) =>
            new BinaryOperator("UserObject.Oid", User.Oid);
    }

    /// <summary>
    /// Loads the open trades the criteria select, with a factory per trade type for new ones, and
    /// refreshes them on ReloadOpenTrades.
    /// </summary>
    private sealed class AllOpenTradesContext
    {
#pragma warning disable 649
        /// <summary>
        /// Instance whose BindRefresh receives each repository built here.
        /// </summary>
        public OpenTradeQueryBuilder Owner;

        public IUnitOfWorkProvider DataStore;

        /// <summary>
        /// Called with a unit of work by the data store to produce the selection criteria.
        /// </summary>
        public Func<UnitOfWork, CriteriaOperator> CriteriaFactory;

        /// <summary>
        /// Each tuple pairs a concrete trade type with the factory registered for it.
        /// </summary>
        public Tuple<Type, ModelObjectFactory<OpenTradeBaseObject>>[] TypeHandlers;
#pragma warning restore 649

        /// <summary>
        /// Each call builds a new repository, registers the mappings in array order and binds it
        /// for refresh before returning it.
        /// </summary>
        internal IObjectRepository<OpenTradeBaseObject> GetTrades()
        {
            IObjectRepository<OpenTradeBaseObject> trades = DataStore.GetObjectsByCriteria<OpenTradeBaseObject>(CriteriaFactory);
            foreach (var handler in TypeHandlers)
            {
                trades.AddMapping(handler.Item1, handler.Item2);
            }
            Owner.BindRefresh(trades, Views.ReloadRequestType.ReloadOpenTrades);
            return trades;
        }
    }

    /// <summary>
    /// The share trades the income's criteria select, loaded at once in the provider's unit of work.
    /// </summary>
    private sealed class IncomeShareTradesLoaderContext
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;

        public global::PortfolioManager.DatabaseModel.IncomeBaseObject Income;

        public IUnitOfWorkProvider Session;
#pragma warning restore 649

        /// <summary>
        /// A new criteria factory is made on each call from the current User and Income, and its
        /// method is passed as a delegate, so the criteria are built in the list's unit of work.
        /// LoadAndMarkAll runs before the list is returned.
        /// </summary>
        internal UnitOfWorkList<OpenTradeBaseObject> BuildTradeQuery()
        {
            var criteria = new IncomeCriteriaFactory { User = User, IncomeBase = Income };
            var trades = new UnitOfWorkList<OpenTradeBaseObject>(Session.GetUnitOfWork(), criteria.BuildCriteria);
            trades.LoadAndMarkAll();
            return trades;
        }
    }

    private sealed class IncomeCriteriaFactory
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;

        public global::PortfolioManager.DatabaseModel.IncomeBaseObject IncomeBase;
#pragma warning restore 649

        /// <summary>
        /// User and IncomeBase are fetched again in the given session through GetModelObject, so
        /// the criteria parameters belong to that session. The criteria text comes from
        /// StringResolver, and the array fills its parameters in order: user first, income second.
        /// </summary>
        internal CriteriaOperator BuildCriteria(UnitOfWork session)
        {
            var parameters = new object[]{
                DataSourceBase.GetModelObject<global::PortfolioManager.DatabaseModel.UserObject>(session, this.User),
                DataSourceBase.GetModelObject<global::PortfolioManager.DatabaseModel.IncomeBaseObject>(session, IncomeBase)
            };
            CriteriaOperator criteria = CriteriaOperator.Parse(StringResolver.GetString(-997516780), parameters);
            return criteria;
        }
    }

    private sealed class ShareMarginTradeFactory
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;
#pragma warning restore 649

        /// <summary>
        /// Creates a share margin trade in the given session and initializes it for User; arguments
        /// is not read, and no type-specific field is set afterwards.
        /// </summary>
        internal global::PortfolioManager.DatabaseModel.OpenTradeBaseObject CreateShareMarginTrade(DevExpress.Xpo.UnitOfWork session, object[] arguments)
        {
            var trade = new global::PortfolioManager.DatabaseModel.OpenShareMarginTradeObject(session);
            InitializeNewOpenTrade(session, User, trade);
            return trade;
        }
    }

    private sealed partial class OpenTradeQueryHolder
    {
#pragma warning disable 649
        public IUnitOfWorkProvider Session;

        public global::PortfolioManager.DatabaseModel.UserObject User;

        public Func<UnitOfWork, XPQuery<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>, IQueryable<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>> QueryBuilder;
#pragma warning restore 649

        /// <summary>
        /// The user's share trades.
        /// </summary>
        private IQueryable<OpenTradeBaseObject> BuildQuery(UnitOfWork session, XPQuery<OpenTradeBaseObject> query) =>
            query.Where(trade => trade.UserObject.Oid == User.Oid && trade is OpenShareTradeObject);

        /// <summary>
        /// QueryBuilder falls back to BuildQuery on first use and is stored, so later calls reuse
        /// that delegate; a QueryBuilder set beforehand replaces the user and share-trade filter.
        /// Each call takes a unit of work from Session and returns a new list, already loaded.
        /// </summary>
        internal UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> GetTrades()
        {
            UnitOfWork unitOfWork = this.Session.GetUnitOfWork();
            var queryBuilder = this.QueryBuilder;
            if (queryBuilder == null)
            {
                queryBuilder = new System.Func<DevExpress.Xpo.UnitOfWork, DevExpress.Xpo.XPQuery<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>, IQueryable<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>>(this.BuildQuery);
                this.QueryBuilder = queryBuilder;
            }

            UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> trades = new UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>(unitOfWork, queryBuilder);
            trades.LoadAndMarkAll();
            return trades;
        }
    }

    private sealed class ForexTradeFactory
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;
#pragma warning restore 649

        /// <summary>
        /// Creates a forex trade in the given session and initializes it for User; arguments is not
        /// read.
        /// </summary>
        internal global::PortfolioManager.DatabaseModel.OpenTradeBaseObject CreateForexTrade(DevExpress.Xpo.UnitOfWork session, object[] arguments)
        {
            var trade = new global::PortfolioManager.DatabaseModel.OpenForexTradeObject(session);
            InitializeNewOpenTrade(session, User, trade);
            return trade;
        }
    }

    /// <summary>
    /// Cutoff tests on dates only: time of day is dropped on both sides and the test is strict, so
    /// a quantity late on the day before the cutoff counts as before it, and one early on the
    /// cutoff day does not.
    /// </summary>
    private sealed class CutoffFilter
    {
#pragma warning disable 649
        public System.DateTime Cutoff;

        public Func<global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject, bool> OpenPredicate;

        public Func<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject, bool> ClosePredicate;
#pragma warning restore 649

        internal bool IsOpenBeforeCutoff(global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject quantity)
        {
            return quantity.EffectiveDateTime.Date < this.Cutoff.Date;
        }

        internal bool IsCloseBeforeCutoff(global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject quantity)
        {
            // Uses the closing trade's TransactionDateTime, not a date held on the close quantity.
            return quantity.CloseTradeBaseObject.TransactionDateTime.Date < this.Cutoff.Date;
        }
    }

    private sealed class ShareTradeFactory
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;
#pragma warning restore 649

        /// <summary>
        /// TransactionType is set after InitializeNewOpenTrade, so Trade is the value kept whatever
        /// the initialization set; arguments is not read.
        /// </summary>
        internal global::PortfolioManager.DatabaseModel.OpenTradeBaseObject CreateShareTrade(DevExpress.Xpo.UnitOfWork session, object[] arguments)
        {
            var trade = new global::PortfolioManager.DatabaseModel.OpenShareTradeObject(session);
            InitializeNewOpenTrade(session, User, trade);
            trade.TransactionType = global::PortfolioManager.DatabaseModel.OpenShareTradeTransactionType.Trade;
            return trade;
        }
    }

    private sealed partial class PriceFetchState
    {
#pragma warning disable 649
        public IUnitOfWorkProvider Session;

        public global::PortfolioManager.DatabaseModel.UserObject User;

        public bool MarginTrade;

        public Func<UnitOfWork, XPQuery<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>, IQueryable<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>> QueryBuilder;
#pragma warning restore 649

        /// <summary>
        /// The user's share margin trades when the flag is set, their forex trades otherwise.
        /// </summary>
        private IQueryable<OpenTradeBaseObject> BuildQuery(UnitOfWork session, XPQuery<OpenTradeBaseObject> query) =>
            MarginTrade
                ? query.Where(trade => trade.UserObject.Oid == User.Oid && trade is OpenShareMarginTradeObject)
                : query.Where(trade => trade.UserObject.Oid == User.Oid && trade is OpenForexTradeObject);

        /// <summary>
        /// Works like OpenTradeQueryHolder.GetTrades. The stored delegate points at BuildQuery, not
        /// at a fixed query, so MarginTrade and User are read each time it runs.
        /// </summary>
        internal UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> GetTrades()
        {
            UnitOfWork unitOfWork = this.Session.GetUnitOfWork();
            var queryBuilder = this.QueryBuilder;
            if (queryBuilder == null)
            {
                queryBuilder = new System.Func<DevExpress.Xpo.UnitOfWork, DevExpress.Xpo.XPQuery<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>, IQueryable<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>>(this.BuildQuery);
                this.QueryBuilder = queryBuilder;
            }

            UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> trades = new UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>(unitOfWork, queryBuilder);
            trades.LoadAndMarkAll();
            return trades;
        }
    }

    private sealed class FuturesTradeFactory
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;
#pragma warning restore 649

        /// <summary>
        /// Creates a futures trade in the given session and initializes it for User; arguments is
        /// not read.
        /// </summary>
        internal global::PortfolioManager.DatabaseModel.OpenTradeBaseObject CreateFuturesTrade(DevExpress.Xpo.UnitOfWork session, object[] arguments)
        {
            var trade = new global::PortfolioManager.DatabaseModel.OpenFuturesTradeObject(session);
            InitializeNewOpenTrade(session, User, trade);
            return trade;
        }
    }

    private sealed class IncomeReinvestmentFactory
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.IncomeBaseObject Income;

        public global::PortfolioManager.DatabaseModel.UserObject User;
#pragma warning restore 649

        /// <summary>
        /// Income is fetched again in the new trade's session before it is linked. The fields below
        /// are set after InitializeNewOpenTrade, so they take precedence over it. The trade takes
        /// the income's stock ticker, and its conversion rate's source currency becomes that
        /// ticker's currency; the income must have a ticker, and the trade must have a conversion
        /// rate object by then.
        /// </summary>
        internal global::PortfolioManager.DatabaseModel.OpenTradeBaseObject CreateIncomeReinvestment(DevExpress.Xpo.UnitOfWork session, object[] arguments)
        {
            var trade = new global::PortfolioManager.DatabaseModel.OpenShareTradeObject(session);
            var income = DataSourceBase.GetModelObject<global::PortfolioManager.DatabaseModel.IncomeBaseObject>(session, this.Income);
            InitializeNewOpenTrade(session, this.User, trade);
            trade.TransactionType = global::PortfolioManager.DatabaseModel.OpenShareTradeTransactionType.IncomeReinvestment;
            trade.IncomeBaseObject = income;
            trade.TickerBaseObject = income.StockTickerObject;
            trade.CurrencyConversionRateObject.SourceCurrencyObject = income.StockTickerObject.CurrencyObject;
            return trade;
        }
    }

    private sealed class IncomeReinvestmentQueryHolder
    {
#pragma warning disable 649
        public global::PortfolioManager.DatabaseModel.UserObject User;

        public global::PortfolioManager.DatabaseModel.IncomeBaseObject Income;

        public bool IncludeReinvestments;

        public IUnitOfWorkProvider Session;

        public Func<DevExpress.Xpo.UnitOfWork, DevExpress.Data.Filtering.CriteriaOperator> CriteriaBuilder;
#pragma warning restore 649

        /// <summary>
        /// The criteria delegate is built once and stored in CriteriaBuilder; it reads User, Income
        /// and IncludeReinvestments each time it runs, so later changes to those fields apply. A
        /// CriteriaBuilder set beforehand is used as is.
        /// </summary>
        internal UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> GetTrades()
        {
            var criteriaBuilder = this.CriteriaBuilder;
            if (criteriaBuilder == null)
            {
                criteriaBuilder = new Func<UnitOfWork, CriteriaOperator>(
                (DevExpress.Xpo.UnitOfWork session) =>
                {
                    // Parameters fill the criteria text in order: the user and income fetched in
                    // the given session, then the IncludeReinvestments flag.
                    var parameters = new object[]{
                        DataSourceBase.GetModelObject<global::PortfolioManager.DatabaseModel.UserObject>(session, this.User),
                        DataSourceBase.GetModelObject<global::PortfolioManager.DatabaseModel.IncomeBaseObject>(session, Income),
                        this.IncludeReinvestments
                    };

                    CriteriaOperator criteria = CriteriaOperator.Parse(StringResolver.GetString(-997516450), parameters);
                    return criteria;
                }
                );

                this.CriteriaBuilder = criteriaBuilder;
            }

            // The list gets a fresh unit of work from Session and is loaded before it is returned.
            UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject> trades = new UnitOfWorkList<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject>(this.Session.GetUnitOfWork(), criteriaBuilder);
            trades.LoadAndMarkAll();
            return trades;
        }
    }

    [Serializable]
    private sealed partial class OidSelectorCache
    {
#pragma warning disable 169
#pragma warning disable 649
        /// <summary>
        /// Static delegate fields; several match the instance methods below in signature, such as
        /// GetCloseTrades with GetCloseTradeQuantities, CloseBaseSelector with GetCloseTradeBase,
        /// OpenOrderKey with GetOrder, OpenEffectiveDate with GetEffectiveDate and
        /// CloseQuantitySelector with GetCloseQuantity.
        /// </summary>
        public static System.Action<string> Logger;

        public static Func<global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject, System.Collections.Generic.IList<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject>> GetCloseTrades;

        public static Func<List<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject>, System.Collections.Generic.IList<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject>, List<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject>> AppendCloseTrades;

        public static Func<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject, global::PortfolioManager.DatabaseModel.CloseTradeBaseObject> CloseBaseSelector;

        public static Func<global::PortfolioManager.DatabaseModel.CloseTradeBaseObject, bool> IsCloseBaseActive;

        public static Func<global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject, int> OpenOrderKey;

        public static Func<global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject, System.DateTime> OpenEffectiveDate;

        public static Func<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject, decimal> CloseQuantitySelector;

        public static Func<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject, long> OpenBaseIdSelector;

        public static Func<global::PortfolioManager.DatabaseModel.OpenTradeBaseObject, long> OpenBaseKeySelector;
#pragma warning restore 649
#pragma warning restore 169
        /// <summary>
        /// The instance methods keep no state, so this single shared instance can serve every
        /// caller.
        /// </summary>
        public static readonly OidSelectorCache Instance = new OidSelectorCache();

        /// <summary>
        /// Throws NotSupportedException on every call; value is never read.
        /// </summary>
        internal void RejectUnsupported(string value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the quantity's own CloseTradeQuantityObjects collection.
        /// </summary>
        internal IList<global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject> GetCloseTradeQuantities(global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject quantity)
        {
            var closeTrades = quantity.CloseTradeQuantityObjects;
            return closeTrades;
        }

        /// <summary>
        /// Returns the closing trade the quantity belongs to.
        /// </summary>
        internal CloseTradeBaseObject GetCloseTradeBase(global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject quantity)
        {
            var closeTrade = quantity.CloseTradeBaseObject;
            return closeTrade;
        }

        /// <summary>
        /// Returns the quantity's Order value, the int key OpenOrderKey is typed for.
        /// </summary>
        internal int GetOrder(global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject quantity)
        {
            var order = quantity.Order;
            return order;
        }

        /// <summary>
        /// Returns the full EffectiveDateTime, time of day included, unlike the date-only tests in
        /// CutoffFilter.
        /// </summary>
        internal System.DateTime GetEffectiveDate(global::PortfolioManager.DatabaseModel.OpenTradeQuantityObject quantity)
        {
            var effectiveDate = quantity.EffectiveDateTime;
            return effectiveDate;
        }

        /// <summary>
        /// Returns the closed Quantity as a decimal.
        /// </summary>
        internal decimal GetCloseQuantity(global::PortfolioManager.DatabaseModel.CloseTradeQuantityObject quantity)
        {
            var closeQuantity = quantity.Quantity;
            return closeQuantity;
        }
    }
}
