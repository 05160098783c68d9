/*
 * Keeps totals of a trade's expenses, overall and split into brokerage, margin and other types,
 * each given both in the account currency and in the trade currency. Each total is a DeferredValue
 * built in InitializeCache from a summing function and an update method. Each update method
 * registers WatchShallow links on the expense models' properties, and their callbacks call Reset
 * on that total's deferred value. The two currencies are deferred too: either looked up in the
 * business model cache from currency database objects, or wrapped as given. Every sum skips
 * expenses whose account-currency amount is NaN.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// Abstract base for an expense list tied to one trade; subclasses choose a constructor and
    /// inherit the eight read-only totals.
    /// </summary>
    public abstract class AssociatedTradeExpensesBaseList : TradeExpenseFilter
    {
        /// <summary>
        /// Each currency sits behind a factory, so the value is produced by the DeferredValue
        /// rather than computed directly in the constructor.
        /// </summary>
        private readonly DeferredValue<Currency> _tradeCurrency;
        private readonly DeferredValue<Currency> _accountCurrency;

        /// <summary>
        /// Account-currency totals, all expenses first and then one per TradeExpenseType; not
        /// readonly because InitializeCache, a method and not a constructor, assigns them.
        /// </summary>
        private DeferredValue<Money> _totalTradeExpenseAmountInAccountCurrency;
        private DeferredValue<Money> _totalBrokerageTradeExpenseAmountInAccountCurrency;
        private DeferredValue<Money> _totalMarginTradeExpenseAmountInAccountCurrency;
        private DeferredValue<Money> _totalOtherTradeExpenseAmountInAccountCurrency;

        /// <summary>
        /// The same four totals, summed from AmountInTradeCurrency and tagged with TradeCurrency.
        /// </summary>
        private DeferredValue<Money> _totalTradeExpenseAmountInTradeCurrency;
        private DeferredValue<Money> _totalBrokerageTradeExpenseAmountInTradeCurrency;
        private DeferredValue<Money> _totalMarginTradeExpenseAmountInTradeCurrency;
        private DeferredValue<Money> _totalOtherTradeExpenseAmountInTradeCurrency;

        /// <summary>
        /// Converts database currency objects through BusinessModelCache.GetOrCreateCurrency inside
        /// the factories, so BusinessModelState, set by the base constructor, is read only when a
        /// currency is produced.
        /// </summary>
        protected AssociatedTradeExpensesBaseList(IBusinessModelState businessModelState,
            IEnumerable<ITradeExpense> tradeExpenses,
            CurrencyObject tradeCurrencyObject,
            CurrencyObject accountCurrencyObject)
            : base(businessModelState, tradeExpenses)
        {
            _tradeCurrency = new DeferredValue<Currency>(() => this.BusinessModelState.BusinessModelCache.GetOrCreateCurrency(tradeCurrencyObject));
            _accountCurrency = new DeferredValue<Currency>(() => this.BusinessModelState.BusinessModelCache.GetOrCreateCurrency(accountCurrencyObject));

            // Both constructors must call this, because every public total property dereferences
            // these fields and would throw NullReferenceException if they were still null.
            InitializeCache();
        }

        /// <summary>
        /// Takes ready-made Currency instances; the factories just return them, so both
        /// construction paths share the same DeferredValue fields.
        /// </summary>
        protected AssociatedTradeExpensesBaseList(IBusinessModelState businessModelState, IEnumerable<ITradeExpense> tradeExpenses, Currency tradeCurrency, Currency accountCurrency)
            : base(businessModelState, tradeExpenses)
        {
            _tradeCurrency = new DeferredValue<Currency>(() => tradeCurrency);
            _accountCurrency = new DeferredValue<Currency>(() => accountCurrency);

            InitializeCache();
        }

        /// <summary>
        /// Pairs each total with its summing function and with the method that registers the
        /// watches resetting it.
        /// </summary>
        private void InitializeCache()
        {
            this._totalTradeExpenseAmountInAccountCurrency = new DeferredValue<Money>(() =>
            {
                // Example: brokerage 5, brokerage 7, margin 3, other 2 and one expense with a NaN
                // amount give 17 here; an empty list gives 0, since LINQ Sum over nothing returns
                // zero.
                return new Money(this.AccountCurrency, this.BusinessModels
                    .Where(a => !a.AmountInAccountCurrency.IsNaN)
                    .Sum(a => a.AmountInAccountCurrency.Value));
            }, UpdateTotalTradeExpenseInAccountCurrency);
            _totalBrokerageTradeExpenseAmountInAccountCurrency = new DeferredValue<Money>(TotalBrokerageTradeExpenseAmountInAccountCurrencyCalculation, UpdateTotalBrokerageTradeExpenseInAccountCurrency);
            _totalMarginTradeExpenseAmountInAccountCurrency = new DeferredValue<Money>(TotalMarginTradeExpenseAmountInAccountCurrencyCalculation, UpdateTotalMarginTradeExpenseInAccountCurrency);
            _totalOtherTradeExpenseAmountInAccountCurrency = new DeferredValue<Money>(() =>
            {
                // Only Other-type expenses are counted, so with the example above this gives 2.
                return new Money(this.AccountCurrency, this.BusinessModels
                    .Where(a => a.TradeExpenseType == TradeExpenseType.Other && !a.AmountInAccountCurrency.IsNaN)
                    .Sum(a => a.AmountInAccountCurrency.Value));
            }, UpdateTotalOtherTradeExpenseInAccountCurrency);

            // Trade-currency counterpart of the overall total, tagged with TradeCurrency instead
            // of AccountCurrency.
            this._totalTradeExpenseAmountInTradeCurrency = new DeferredValue<Money>(() =>
            {
                return new Money(this.TradeCurrency, this.BusinessModels
                    .Where(a => !a.AmountInAccountCurrency.IsNaN)
                    .Sum(a => a.AmountInTradeCurrency.Value));
            }, UpdateTotalTradeExpenseInTradeCurrency);
            _totalBrokerageTradeExpenseAmountInTradeCurrency = new DeferredValue<Money>(TotalBrokerageTradeExpenseAmountInTradeCurrencyCalculation, UpdateTotalBrokerageTradeExpenseInTradeCurrency);
            _totalMarginTradeExpenseAmountInTradeCurrency = new DeferredValue<Money>(TotalMarginTradeExpenseAmountInTradeCurrencyCalculation, UpdateTotalMarginTradeExpenseInTradeCurrency);
            _totalOtherTradeExpenseAmountInTradeCurrency = new DeferredValue<Money>(() =>
            {
                return new Money(this.TradeCurrency, this.BusinessModels
                    .Where(a => a.TradeExpenseType == TradeExpenseType.Other && !a.AmountInAccountCurrency.IsNaN)
                    .Sum(a => a.AmountInTradeCurrency.Value));
            }, UpdateTotalOtherTradeExpenseInTradeCurrency);
        }

        /// <summary>
        /// Reading either property yields the deferred currency; every summing function calls one
        /// of them when it builds its Money.
        /// </summary>
        protected Currency TradeCurrency { get { return _tradeCurrency.Value; } }
        protected Currency AccountCurrency { get { return _accountCurrency.Value; } }

        /// <summary>
        /// Each getter returns the deferred total's Value; the watch callbacks registered in the
        /// Update methods call Reset on these fields.
        /// </summary>
        public Money TotalTradeExpenseAmountInAccountCurrency { get { return _totalTradeExpenseAmountInAccountCurrency.Value; } }
        public Money TotalBrokerageTradeExpenseAmountInAccountCurrency { get { return _totalBrokerageTradeExpenseAmountInAccountCurrency.Value; } }
        public Money TotalMarginTradeExpenseAmountInAccountCurrency { get { return _totalMarginTradeExpenseAmountInAccountCurrency.Value; } }
        public Money TotalOtherTradeExpenseAmountInAccountCurrency { get { return _totalOtherTradeExpenseAmountInAccountCurrency.Value; } }
        public Money TotalTradeExpenseAmountInTradeCurrency { get { return _totalTradeExpenseAmountInTradeCurrency.Value; } }
        public Money TotalBrokerageTradeExpenseAmountInTradeCurrency { get { return _totalBrokerageTradeExpenseAmountInTradeCurrency.Value; } }
        public Money TotalMarginTradeExpenseAmountInTradeCurrency { get { return _totalMarginTradeExpenseAmountInTradeCurrency.Value; } }
        public Money TotalOtherTradeExpenseAmountInTradeCurrency { get { return _totalOtherTradeExpenseAmountInTradeCurrency.Value; } }

        private void UpdateTotalTradeExpenseInAccountCurrency()
        {
            // The overall total does not filter by type, so only amount changes are watched; the
            // last lambda names the property that reports this total.
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalTradeExpenseAmountInAccountCurrency.Reset(), () => this.TotalTradeExpenseAmountInAccountCurrency);
        }

        /// <summary>
        /// Sums Brokerage expenses whose account amount is not NaN; with the example above this
        /// gives 12.
        /// </summary>
        private Money TotalBrokerageTradeExpenseAmountInAccountCurrencyCalculation()
        {
            return new Money(this.AccountCurrency, this.BusinessModels
                .Where(a => a.TradeExpenseType == TradeExpenseType.Brokerage && !a.AmountInAccountCurrency.IsNaN)
                .Sum(a => a.AmountInAccountCurrency.Value));
        }

        /// <summary>
        /// Both type and amount are watched: moving an expense into or out of Brokerage changes
        /// this total just as an amount change does.
        /// </summary>
        private void UpdateTotalBrokerageTradeExpenseInAccountCurrency()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().TradeExpenseType,
                () => this._totalBrokerageTradeExpenseAmountInAccountCurrency.Reset(), () => this.TotalBrokerageTradeExpenseAmountInAccountCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalBrokerageTradeExpenseAmountInAccountCurrency.Reset(), () => this.TotalBrokerageTradeExpenseAmountInAccountCurrency);
        }

        /// <summary>
        /// Sums Margin expenses whose account amount is not NaN; with the example above this gives
        /// 3.
        /// </summary>
        private Money TotalMarginTradeExpenseAmountInAccountCurrencyCalculation()
        {
            return new Money(this.AccountCurrency, this.BusinessModels
                .Where(a => a.TradeExpenseType == TradeExpenseType.Margin && !a.AmountInAccountCurrency.IsNaN)
                .Sum(a => a.AmountInAccountCurrency.Value));
        }

        /// <summary>
        /// Same two watches as for brokerage, resetting the Margin total in account currency.
        /// </summary>
        private void UpdateTotalMarginTradeExpenseInAccountCurrency()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().TradeExpenseType,
                () => this._totalMarginTradeExpenseAmountInAccountCurrency.Reset(), () => this.TotalMarginTradeExpenseAmountInAccountCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalMarginTradeExpenseAmountInAccountCurrency.Reset(), () => this.TotalMarginTradeExpenseAmountInAccountCurrency);
        }

        /// <summary>
        /// Type and amount watches for the Other total, since reclassifying an expense into or out
        /// of Other changes it.
        /// </summary>
        private void UpdateTotalOtherTradeExpenseInAccountCurrency()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().TradeExpenseType,
                () => this._totalOtherTradeExpenseAmountInAccountCurrency.Reset(), () => this.TotalOtherTradeExpenseAmountInAccountCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalOtherTradeExpenseAmountInAccountCurrency.Reset(), () => this.TotalOtherTradeExpenseAmountInAccountCurrency);
        }

        /// <summary>
        /// Resets the trade-currency overall total when any expense's AmountInAccountCurrency
        /// changes, as the account-currency total does.
        /// </summary>
        private void UpdateTotalTradeExpenseInTradeCurrency()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalTradeExpenseAmountInTradeCurrency.Reset(), () => this.TotalTradeExpenseAmountInTradeCurrency);
        }

        /// <summary>
        /// Same filter as the account-currency brokerage sum, but adds AmountInTradeCurrency and
        /// tags the result with TradeCurrency.
        /// </summary>
        private Money TotalBrokerageTradeExpenseAmountInTradeCurrencyCalculation()
        {
            return new Money(this.TradeCurrency, this.BusinessModels
                .Where(a => a.TradeExpenseType == TradeExpenseType.Brokerage && !a.AmountInAccountCurrency.IsNaN)
                .Sum(a => a.AmountInTradeCurrency.Value));
        }

        /// <summary>
        /// Type and amount watches resetting the trade-currency brokerage total.
        /// </summary>
        private void UpdateTotalBrokerageTradeExpenseInTradeCurrency()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().TradeExpenseType,
                () => this._totalBrokerageTradeExpenseAmountInTradeCurrency.Reset(), () => this.TotalBrokerageTradeExpenseAmountInTradeCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalBrokerageTradeExpenseAmountInTradeCurrency.Reset(), () => this.TotalBrokerageTradeExpenseAmountInTradeCurrency);
        }

        /// <summary>
        /// Margin counterpart of the trade-currency brokerage sum.
        /// </summary>
        private Money TotalMarginTradeExpenseAmountInTradeCurrencyCalculation()
        {
            return new Money(this.TradeCurrency, this.BusinessModels
                .Where(a => a.TradeExpenseType == TradeExpenseType.Margin && !a.AmountInAccountCurrency.IsNaN)
                .Sum(a => a.AmountInTradeCurrency.Value));
        }

        /// <summary>
        /// Type and amount watches resetting the trade-currency margin total.
        /// </summary>
        private void UpdateTotalMarginTradeExpenseInTradeCurrency()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().TradeExpenseType,
                () => this._totalMarginTradeExpenseAmountInTradeCurrency.Reset(), () => this.TotalMarginTradeExpenseAmountInTradeCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalMarginTradeExpenseAmountInTradeCurrency.Reset(), () => this.TotalMarginTradeExpenseAmountInTradeCurrency);
        }

        /// <summary>
        /// Type and amount watches resetting the trade-currency Other total, the last of the eight
        /// update methods passed to InitializeCache.
        /// </summary>
        private void UpdateTotalOtherTradeExpenseInTradeCurrency()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().TradeExpenseType,
                () => this._totalOtherTradeExpenseAmountInTradeCurrency.Reset(), () => this.TotalOtherTradeExpenseAmountInTradeCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Each().AmountInAccountCurrency,
                () => this._totalOtherTradeExpenseAmountInTradeCurrency.Reset(), () => this.TotalOtherTradeExpenseAmountInTradeCurrency);
        }
    }
}
