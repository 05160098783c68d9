/*
 * Wraps a database TradeGroupUnionObject as a business-model item, following the same pattern as
 * TradeGroup but adding a deferred selector over the union's member trade groups. Name,
 * description and status read straight through to the stored object. Currency, member groups and
 * trades are each created by a factory set up in initialize, which the constructor calls right
 * after storing the object. The trade list is filtered by the union's id rather than by each
 * member group. Equality uses the union's type-safe id, and a thread transition re-attaches only a
 * trade list already built.
 */
namespace PortfolioManager.BusinessModel
{
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;
    using PortfolioManager.DatabaseModel;

    public class TradeGroupUnion : BusinessModelItem
    {
        private readonly TradeGroupUnionObject _tradeGroupUnionObject;

        private DeferredValue<Currency> _currency;
        private DeferredValue<TradeGroupSelector> _tradeGroups;
        private DeferredValue<TradesList> _trades;

        public TradeGroupUnion(IBusinessModelState businessModelState, TradeGroupUnionObject tradeGoupUnionObject) : base(businessModelState)
        {
            _tradeGroupUnionObject = tradeGoupUnionObject;
            initialize();
        }

        /// <summary>
        /// Only creates the three deferred wrappers; no factory runs here. Calling it again
        /// replaces all three, so previously built values are dropped from the properties.
        /// </summary>
        public void initialize()
        {
            _currency = new DeferredValue<Currency>(() =>
                                           {
                                               return BusinessModelState.BusinessModelCache.GetOrCreateCurrency(TradeGroupUnionObject.CurrencyObject);
                                           });

            _tradeGroups = new DeferredValue<TradeGroupSelector>(() =>
                                                     {
                                                         // The selector is built from the union's
                                                         // TradeGroupObjects; unlike the trade list, it is
                                                         // not re-attached on a thread transition.
                                                         return new TradeGroupSelector(BusinessModelState, TradeGroupUnionObject.TradeGroupObjects);
                                                     });

            _trades = new DeferredValue<TradesList>(() =>
                                           {
                                               // Filters by the union's own id through
                                               // FromTradeGroupUnions on a clone of the state's
                                               // TradeFilterList, leaving the state's list itself
                                               // without the added filter.
                                               var tradeFilter = BusinessModelState.TradeFilterList.Clone();
                                               tradeFilter.AddFilter(SourceDescriptor.FromTradeGroupUnions(TradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID));
                                               return new TradesList(BusinessModelState, TradeGroupUnionObject.CurrencyObject, tradeFilter);
                                           });
        }

        public TradeGroupUnionObject TradeGroupUnionObject
        {
            get { return _tradeGroupUnionObject; }
        }

        public Currency Currency
        {
            get { return _currency.Value; }
        }

        public string Name
        {
            get { return TradeGroupUnionObject.Name; }
        }

        public string Description
        {
            get { return TradeGroupUnionObject.Description; }
        }

        public TradeGroupUnionStatusType Status
        {
            get { return TradeGroupUnionObject.Status; }
        }

        public TradeGroupSelector TradeGroups
        {
            get { return _tradeGroups.Value; }
        }

        public TradesList Trades
        {
            get { return _trades.Value; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else if (GetType() == obj.GetType())
            {
                // Reached only when runtime types match exactly, so a subclass never equals a
                // plain TradeGroupUnion with the same id.
                var tradeGroup = (TradeGroupUnion) obj;
                return TradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID == tradeGroup.TradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return TradeGroupUnionObject.Oid.GetHashCode();
        }

        protected override void OnTransitionFromThread(Dispatcher newThreadDispatcher, ConditionalWeakTable<IDispatcherAware, object> objectsVisited)
        {
            base.OnTransitionFromThread(newThreadDispatcher, objectsVisited);

            // Checking HasValue first avoids building the trade list merely to attach it; the
            // currency and the trade group selector are left as they are.
            if (_trades.HasValue())
            {
                Trades.Attach(newThreadDispatcher, objectsVisited);
            }
        }
    }
}
