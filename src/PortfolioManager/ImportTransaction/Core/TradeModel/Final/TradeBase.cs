/*
 * Holds one imported trade as a bindable object whose property setters go through SetProperty, and
 * validates it with a validator that each subclass supplies. The constructor gives the trade a
 * sequential key shared across all instances and creates its child lists. It attaches watchers to
 * the expense and note lists with a callback that sets an item's TradeBase to this trade. It also
 * links QuantityUnassigned to Quantity and to the closing quantities, so it is re-notified when
 * either changes. Validate clears ValidationErrors and refills it from GetValidator.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using PortfolioManager.Util.Binding;
using PortfolioManager.Validation.Validator;
using PortfolioManager.ImportTransaction.Core.TradeModel.Interface;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    public abstract class TradeBase : SimpleBindableObject, IValidationResult
    {
        /// <summary>
        /// Shared by every instance and incremented with Interlocked, so trades constructed
        /// concurrently each get a distinct key; the first trade gets 1.
        /// </summary>
        private static int _tradeIndex;

        public abstract InstrumentType InstrumentType { get; }

        private readonly Errors _mappingErrors = new Errors();
        public Errors MappingErrors => _mappingErrors;

        private readonly Errors _validationErrors = new Errors();

        public Errors ValidationErrors => _validationErrors;

        private readonly TradeKey _tradeKey;

        public TradeKey TradeKey => _tradeKey;

        private PositionType _positionType;

        public PositionType PositionType
        {
            get { return _positionType; }
            set { SetProperty(ref _positionType, value, () => PositionType); }
        }

        private TickerBaseObject _tickerBaseObject;

        public TickerBaseObject TickerBaseObject
        {
            get { return _tickerBaseObject; }
            set { SetProperty(ref _tickerBaseObject, value, () => TickerBaseObject); }
        }


        private AccountObject _accountObject;

        public AccountObject AccountObject
        {
            get { return _accountObject; }
            set { SetProperty(ref _accountObject, value, () => AccountObject); }
        }


        private DateTime _transactionDateTime;

        public DateTime TransactionDateTime
        {
            get { return _transactionDateTime; }
            set { SetProperty(ref _transactionDateTime, value, () => TransactionDateTime); }
        }

        private decimal _price;

        public decimal Price
        {
            get => _price;
            set => SetProperty(ref _price, value, () => Price);
        }


        private decimal _quantity;

        public decimal Quantity
        {
            get { return _quantity; }
            set { SetProperty(ref _quantity, value, () => Quantity); }
        }


        private readonly CurrencyConversionRate _currencyConversionRate;

        public CurrencyConversionRate CurrencyConversionRate => _currencyConversionRate;

        private readonly SortableBindingList<CloseTradeQuantity> _closeTradeQuantity;

        public SortableBindingList<CloseTradeQuantity> CloseTradeQuantities => _closeTradeQuantity;

        private readonly SortableBindingList<TradeExpense> _tradeExpenses;

        public SortableBindingList<TradeExpense> TradeExpenses => _tradeExpenses;

        private readonly SortableBindingList<TradingNote> _tradingNotes;

        public SortableBindingList<TradingNote> TradingNotes => _tradingNotes;

        private readonly ListChangeWatcher<TradeExpense, TradeBase> _tradeExpensesWatcher;

        private readonly ListChangeWatcher<TradingNote, TradeBase> _tradingNotesWatcher;

        /// <summary>
        /// Gives the part of Quantity not yet covered by closing allocations, recomputed on each
        /// read. For example, Quantity 100 with closing quantities 30 and 50 gives 20; the result
        /// goes negative if the allocations exceed Quantity.
        /// </summary>
        public decimal QuantityUnassigned => Quantity - CloseTradeQuantities.Sum(a => a.Quantity);

        protected TradeBase()
        {
            var tradeIndex = Interlocked.Increment(ref _tradeIndex);

            _tradeKey = new TradeKey(tradeIndex);
            _currencyConversionRate = new CurrencyConversionRate();
            _tradeExpenses = new SortableBindingList<TradeExpense>();
            _tradingNotes = new SortableBindingList<TradingNote>();
            _closeTradeQuantity = new SortableBindingList<CloseTradeQuantity>();

            _tradeExpensesWatcher = new ListChangeWatcher<TradeExpense, TradeBase>(this, TradeExpenses, (a, b) => a.TradeBase = b);
            _tradingNotesWatcher = new ListChangeWatcher<TradingNote, TradeBase>(this, TradingNotes, (a, b) => a.TradeBase = b);

            // QuantityUnassigned has no setter, so it is tied to each closing quantity's Quantity
            // here to get a change notice when any of them changes.
            GetPropertyChangedLinks().WatchShallow(
                this,
                (TradeBase x) => x.CloseTradeQuantities.Each().Quantity,
                () => QuantityUnassigned);

            // The same link is made for the trade's own Quantity, because the derived value
            // depends on both sources.
            GetPropertyChangedLinks().WatchShallow(
                this,
                (TradeBase x) => x.Quantity,
                () => QuantityUnassigned);
        }


        public bool Validate()
        {
            // Clearing first keeps errors from an earlier run from lingering, while MappingErrors
            // is left untouched.
            ValidationErrors.Clear();
            var validator = GetValidator();
            if (validator.Errors.HasErrors)
                ValidationErrors.AddErrors(validator.Errors);
            // Returns true only when the validator reports no errors.
            return !validator.Errors.HasErrors;
        }

        /// <summary>
        /// Validate calls nothing else on the returned validator, so its Errors must already be
        /// filled when it is returned.
        /// </summary>
        protected abstract ValidatorBase GetValidator();
    }
}
