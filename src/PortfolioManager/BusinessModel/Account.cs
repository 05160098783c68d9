/*
 * Wraps a stored account record as a business-model item. It exposes the name, status and initial
 * balance directly and builds the currency and transaction list on first access through deferred
 * values. The shared business-model state supplies the currency cache and is passed to the
 * transaction list. On a move to another dispatcher thread, only a transaction list that already
 * exists is attached.
 */
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    public class Account : BusinessModelItem
    {
        private DeferredValue<Currency> _currency;
        private DeferredValue<AccountTransactionsList> _accountTransactions;

        public Account(IBusinessModelState businessModelState, AccountObject accountObject)
            : base(businessModelState)
        {
            AccountObject = accountObject;
            initialize();
        }

        /// <summary>
        /// This method is public and can be called again; each call replaces both deferred values
        /// and discards any currency or transaction list already built.
        /// </summary>
        public void initialize()
        {
            _currency = new DeferredValue<Currency>(() => BusinessModelState.BusinessModelCache.GetOrCreateCurrency(AccountObject.CurrencyObject));
            // The balance is built from the raw currency record, so reading it does not trigger
            // the deferred currency lookup.
            InitialBalance = new Money(AccountObject.CurrencyObject, AccountObject.InitialBalance);
            _accountTransactions = new DeferredValue<AccountTransactionsList>(() => new AccountTransactionsList(BusinessModelState, AccountObject));
        }

        public AccountObject AccountObject { get; }

        public Currency Currency => _currency.Value;

        public string Name => AccountObject.Name;

        public AccountStatusType Status => AccountObject.Status;

        public Money InitialBalance { get; private set; }

        public AccountTransactionsList AccountTransactions => _accountTransactions.Value;

        public override bool Equals(object obj)
        {
            // Requires the exact runtime type, so an Account never equals a subclass instance even
            // when both wrap the same record.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (Account)(obj);
            return AccountObject.TypeSafeAccountObjectID == other.AccountObject.TypeSafeAccountObjectID;
        }

        public override int GetHashCode()
        {
            return AccountObject.Oid.GetHashCode();
        }

        protected override void OnTransitionFromThread(Dispatcher newThreadDispatcher, ConditionalWeakTable<IDispatcherAware, object> objectsVisited)
        {
            base.OnTransitionFromThread(newThreadDispatcher, objectsVisited);

            if (_accountTransactions.HasValue())
            {
                AccountTransactions.Attach(newThreadDispatcher, objectsVisited);
            }
        }
    }
}
