/*
 * Holds one sell-quantity entry per open lot for a trade being closed, and keeps running totals
 * over those entries. Either constructor first fills the list and only then builds the cached
 * totals and their change watchers. For an open trade, every entry is a new one at zero. For an
 * existing close trade, its close quantities become edit entries and the other open trades get new
 * entries at zero. Setting TotalQuantityToSell spreads an amount across the entries in the order
 * set by the assignment strategy, and each total is a sum over the entries that is rebuilt when an
 * entry's matching quantity changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.BusinessModel.UserSellQuantity
{
    /// <summary>
    /// The strategy given at construction stays fixed for the life of the list and decides only the
    /// order the TotalQuantityToSell setter walks the entries in.
    /// </summary>
    public class UserSellQuantitiesList : BusinessModelCollection<UserSellQuantityBase>
    {
        #region Constructors

        public UserSellQuantitiesList(IBusinessModelState businessModelState,
            CloseTradeAssignmentStrategyType closeTradeAssignmentStrategyType,
            OpenTradeBaseObject openTradeBaseObject) : base(businessModelState)
        {
            _closeTradeAssignmentStrategyType = closeTradeAssignmentStrategyType;
            InitializeBusinessModelCollection(openTradeBaseObject);
            // Must stay the last step: the deferred total fields are null until this runs, so
            // reading any total before it would throw a NullReferenceException.
            InitializeHelpers();
        }

        public UserSellQuantitiesList(IBusinessModelState businessModelState,
            CloseTradeAssignmentStrategyType closeTradeAssignmentStrategyType,
            CloseTradeBaseObject closeTradeBaseObject) : base(businessModelState)
        {
            _closeTradeAssignmentStrategyType = closeTradeAssignmentStrategyType;
            InitializeBusinessModelCollection(closeTradeBaseObject);
            InitializeHelpers();
        }

        #endregion Constructors

        #region Methods

        protected override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);

            // Declares TotalProjectedQuantitySold and TotalQuantityAvailable as depending on the
            // totals their getters add or subtract, so a change to any of those totals is reported
            // for them as well.
            AddPropertyDependency(propertyDependencyTree, () => TotalProjectedQuantitySold, () => TotalQuantityToSell);
            AddPropertyDependency(propertyDependencyTree, () => TotalProjectedQuantitySold, () => TotalQuantitySold);
            AddPropertyDependency(propertyDependencyTree, () => TotalQuantityAvailable, () => TotalQuantity);
            AddPropertyDependency(propertyDependencyTree, () => TotalQuantityAvailable, () => TotalQuantitySold);
        }

        /// <summary>
        ///     Read-only list. Add EditUserSellQuantity(s) for all relevant "CloseTradeQuantityObject"(s)
        ///     of the given CloseTradeBaseObject
        ///     Add NewUserSellQuantity(s) for all open quantities that are not covered by EditUserSellQuantity(s).
        /// </summary>
        /// <param name="closeTradeBaseObject"></param>
        private void InitializeBusinessModelCollection(CloseTradeBaseObject closeTradeBaseObject)
        {
            foreach (CloseTradeQuantityObject closeTradeQuantityObject in closeTradeBaseObject.CloseTradeQuantityObjects)
            {
                // Each close quantity already recorded on the close trade becomes an edit entry
                // bound to the open lot it closes.
                var editUserSellQuantity = new EditUserSellQuantity(BusinessModelState, closeTradeQuantityObject.OpenTradeQuantityObject,
                    closeTradeQuantityObject);
                Add(editUserSellQuantity);
            }

            // Trades from the open-trade query are matched by Oid against the open trades behind
            // the edit entries just added.
            foreach (OpenTradeBaseObject openTradeBaseObject in
                     OrderingExtensions.ExceptBy(OpenTradeQueryBuilder.GetOpenTrades(false, closeTradeBaseObject),
                         closeTradeBaseObject.CloseTradeQuantityObjects.Select(on => on.OpenTradeQuantityObject.OpenTradeBaseObject),
                         x => x.Oid))
            {
                // New entries start with nothing to sell; amounts are only spread over them when
                // TotalQuantityToSell is set.
                UserSellQuantityBase newUserSellQuantity = new NewUserSellQuantity(BusinessModelState, openTradeBaseObject.CurrentOpenTradeQuantityObject, 0m);
                Add(newUserSellQuantity);
            }
        }

        /// <summary>
        ///     Read-only list. Add NewUserSellQuantity for all open quantities
        /// </summary>
        /// <param name="openTradeBaseObject"></param>
        private void InitializeBusinessModelCollection(OpenTradeBaseObject openTradeBaseObject)
        {
            foreach (OpenTradeBaseObject tradeObject in OpenTradeQueryBuilder.GetOpenTrades(false, openTradeBaseObject))
            {
                UserSellQuantityBase newUserSellQuantity = new NewUserSellQuantity(BusinessModelState, tradeObject.CurrentOpenTradeQuantityObject, 0m);
                Add(newUserSellQuantity);
            }
        }

        /// <summary>
        ///     Initialize All helpers (whether declared here or in a base class)
        /// </summary>
        private void InitializeHelpers()
        {
            // Each total is held in a DeferredValue built from its Calculate method. The watcher
            // links a change to that quantity on any entry to the matching Invalidate method and
            // to the named total property.
            _totalQuantityToSell = new DeferredValue<decimal>(CalculateTotalQuantityToSell);
            GetPropertyChangedLinks().WatchShallow(this, a => CollectionExtensions.Each(a.BusinessModels).QuantityToSell,
                InvalidateTotalQuantityToSell,
                () => TotalQuantityToSell);

            _totalQuantity = new DeferredValue<decimal>(CalculateTotalQuantity);
            GetPropertyChangedLinks().WatchShallow(this, a => CollectionExtensions.Each(a.BusinessModels).Quantity,
                InvalidateTotalQuantity,
                () => TotalQuantity);

            _totalQuantitySold = new DeferredValue<decimal>(CalculateTotalQuantitySold);
            GetPropertyChangedLinks().WatchShallow(this, a => CollectionExtensions.Each(a.BusinessModels).QuantitySold,
                InvalidateTotalQuantitySold,
                () => TotalQuantitySold);
        }

        /// <summary>
        /// The comparison is strict, so entries whose open trade is dated exactly at dateTime do
        /// not pass the filter.
        /// </summary>
        public void AddWhereTransactionDateGreaterThenFilter(DateTime dateTime)
        {
            Func<UserSellQuantityBase, Boolean> filter = a => a.TransactionDateTime > dateTime;
            AddFilter(filter);
        }

        public void AddWhereUserSellQuantityTypeFilter(EditMode userSellQuantityType)
        {
            Func<UserSellQuantityBase, Boolean> filter =
                a =>
                {
                    // The switch runs each time the filter is called, not when it is added, so an
                    // unknown EditMode throws only once the filter is applied to an entry.
                    switch (userSellQuantityType)
                    {
                        case EditMode.New:
                            return a is NewUserSellQuantity;
                        case EditMode.Edit:
                            return a is EditUserSellQuantity;
                        default:
                            throw new InvalidEnumException(userSellQuantityType, StringResolver.GetString(-997521025));
                    }
                };
            AddFilter(filter);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// The getter sums what the entries hold, so it can read less than the value last set.
        /// Example: setting 200 over lots with 60 and 80 free assigns 60 and 80, and the getter
        /// then returns 140, provided each entry keeps the value assigned to it.
        /// </summary>
        public decimal TotalQuantityToSell
        {
            get { return _totalQuantityToSell.Value; }
            set
            {
                // Remaining amount to spread. Example: 100 requested over lots with 60 and 80
                // free, newest first, gives 60 then 40, and later lots are set to zero.
                decimal quantityToSetBalance = value;

                //assign in the order given by the close trade assignment strategy
                foreach (UserSellQuantityBase businessModel in GetUserSellQuantityBusinessModels(_closeTradeAssignmentStrategyType, BusinessModels))
                {
                    // Lots after the request is used up are reset to zero, so a request of zero
                    // or less clears every lot.
                    if (quantityToSetBalance <= 0.0m)
                    {
                        businessModel.QuantityToSell = 0.0m;
                        continue;
                    }

                    //Set availableQuantityToSell and update quantityToSetBalance
                    businessModel.QuantityToSell = Math.Min(quantityToSetBalance, businessModel.Quantity - businessModel.QuantitySold);
                    // The balance drops by the value read back from the entry after the
                    // assignment, which is the smaller of the remaining request and that lot's
                    // unsold quantity.
                    quantityToSetBalance -= businessModel.QuantityToSell;
                }
            }
        }

        /// <summary>
        /// Returns a deferred LINQ query, sorted when the setter starts enumerating it. Entries
        /// whose open trades share a date keep their collection order, because OrderBy and
        /// OrderByDescending are stable sorts.
        /// </summary>
        private static IEnumerable<UserSellQuantityBase> GetUserSellQuantityBusinessModels(CloseTradeAssignmentStrategyType closeTradeAssignmentStrategyType,
            IEnumerable<UserSellQuantityBase> enumerable)
        {
            switch (closeTradeAssignmentStrategyType)
            {
                case CloseTradeAssignmentStrategyType.NewestFirst:
                    return enumerable.OrderByDescending(a => a.OpenTradeQuantityObject.OpenTradeBaseObject.TransactionDateTime);
                case CloseTradeAssignmentStrategyType.OldestFirst:
                    return enumerable.OrderBy(a => a.OpenTradeQuantityObject.OpenTradeBaseObject.TransactionDateTime);
                default:
                    throw new InvalidEnumException(closeTradeAssignmentStrategyType, StringResolver.GetString(-997521066));
            }
        }

        private decimal CalculateTotalQuantityToSell()
        {
            // An empty list sums to zero, as do the other totals.
            return BusinessModels.Sum(a => a.QuantityToSell);
        }

        private void InvalidateTotalQuantityToSell()
        {
            _totalQuantityToSell.Reset();
        }

        public decimal TotalQuantity
        {
            get { return _totalQuantity.Value; }
        }

        /// <summary>
        /// Assigned in InitializeHelpers rather than in the constructor body, so it cannot be
        /// readonly; the same holds for the other deferred totals.
        /// </summary>
        private DeferredValue<decimal> _totalQuantity;

        private decimal CalculateTotalQuantity()
        {
            return BusinessModels.Sum(a => a.Quantity);
        }

        private void InvalidateTotalQuantity()
        {
            _totalQuantity.Reset();
        }

        private DeferredValue<decimal> _totalQuantitySold;

        public decimal TotalQuantitySold
        {
            get { return _totalQuantitySold.Value; }
        }

        private decimal CalculateTotalQuantitySold()
        {
            return BusinessModels.Sum(a => a.QuantitySold);
        }

        private void InvalidateTotalQuantitySold()
        {
            _totalQuantitySold.Reset();
        }

        /// <summary>
        ///     Projects updates to quantities
        /// </summary>
        public decimal TotalProjectedQuantitySold
        {
            // Example: with 30 already sold and 20 to sell across the entries, this returns 50.
            get { return TotalQuantitySold + TotalQuantityToSell; }
        }

        public decimal TotalQuantityAvailable
        {
            // Example: with lots totalling 100 and 30 of it sold, this returns 70, which is the
            // most the TotalQuantityToSell setter can place across the entries.
            get { return TotalQuantity - TotalQuantitySold; }
        }

        private readonly CloseTradeAssignmentStrategyType _closeTradeAssignmentStrategyType;
        private DeferredValue<decimal> _totalQuantityToSell;

        #endregion Properties
    }
}
