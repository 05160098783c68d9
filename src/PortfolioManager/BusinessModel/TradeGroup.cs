/*
 * Wraps a database TradeGroupObject as a business-model item. Name, description and status are
 * read straight from that object, while the currency and the trade list are built on demand. The
 * constructor stores the object and then calls initialize to set up the deferred factories. The
 * currency comes from the shared business-model cache, and the trades come from a TradesList
 * filtered to this group. Equality uses the group's type-safe id.
 */
namespace PortfolioManager.BusinessModel
{
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;
    using PortfolioManager.DatabaseModel;

    public class TradeGroup : BusinessModelItem
    {
        private readonly TradeGroupObject _tradeGroupObject;

        private DeferredValue<Currency> _currency;
        private DeferredValue<TradesList> _trades;

        public TradeGroup(IBusinessModelState businessModelState, TradeGroupObject tradeGoupObject) : base(businessModelState)
        {
            _tradeGroupObject = tradeGoupObject;
            initialize();
        }

        /// <summary>
        /// Only creates the deferred wrappers; neither factory runs here. Calling it again replaces
        /// both, so values built earlier are no longer reached through Currency or Trades.
        /// </summary>
        public void initialize()
        {
            _currency = new DeferredValue<Currency>(() =>
                                           {
                                               return BusinessModelState.BusinessModelCache.GetOrCreateCurrency(TradeGroupObject.CurrencyObject);
                                           });

            _trades = new DeferredValue<TradesList>(() =>
                                           {
                                               // The group filter is added to a clone of the
                                               // state's TradeFilterList, not to the list the state
                                               // holds, and the trades are expressed in the group's
                                               // own currency object.
                                               var tradeFilter = BusinessModelState.TradeFilterList.Clone();
                                               tradeFilter.AddFilter(SourceDescriptor.FromTradeGroups(TradeGroupObject.TypeSafeTradeGroupObjectID));
                                               return new TradesList(BusinessModelState, TradeGroupObject.CurrencyObject, tradeFilter);
                                           });
        }

        public TradeGroupObject TradeGroupObject
        {
            get { return _tradeGroupObject; }
        }

        public Currency Currency
        {
            get { return _currency.Value; }
        }

        public string Name
        {
            get { return TradeGroupObject.Name; }
        }

        public string Description
        {
            get { return TradeGroupObject.Description; }
        }

        public TradeGroupStatusType Status
        {
            get { return TradeGroupObject.Status; }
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
                // Reached only when both runtime types match exactly, so a subclass instance never
                // equals a plain TradeGroup even with the same id.
                var tradeGroup = (TradeGroup) obj;
                return TradeGroupObject.TypeSafeTradeGroupObjectID == tradeGroup.TradeGroupObject.TypeSafeTradeGroupObjectID;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return TradeGroupObject.Oid.GetHashCode();
        }

        protected override void OnTransitionFromThread(Dispatcher newThreadDispatcher, ConditionalWeakTable<IDispatcherAware, object> objectsVisited)
        {
            base.OnTransitionFromThread(newThreadDispatcher, objectsVisited);

            // The HasValue check stops a thread transition from forcing the trade list to be built
            // just to attach it; the currency is not re-attached here.
            if (_trades.HasValue())
            {
                Trades.Attach(newThreadDispatcher, objectsVisited);
            }
        }
    }
}
