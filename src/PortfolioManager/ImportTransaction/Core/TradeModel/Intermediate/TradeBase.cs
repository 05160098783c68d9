/*
 * Holds the fields shared by every imported trade in its intermediate form. It keeps two separate
 * error sets: MappingErrors, which nothing here writes, and ValidationErrors, which Validate
 * rebuilds from the validator that each concrete trade type supplies. The trade owns its expense
 * and note lists, and each list is paired with a watcher.
 */
using System;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Interface;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate {
	public abstract class TradeBase : Util.Binding.SimpleBindableObject, IValidationResult {
		private readonly Util.Errors _mappingErrors;
		private readonly Util.Errors _validationErrors;
		/// <summary>
		/// Each watcher pairs one of the lists below with this trade and with a callback that
		/// assigns the item's TradeBase.
		/// </summary>
		private readonly ListChangeWatcher<TradeExpense, TradeBase> _tradeExpensesRelation;
		private readonly ListChangeWatcher<TradingNote, TradeBase> _tradingNoteRelation;
		private PositionType _positionType;
		private string _market;
		private string _symbol;
		private DateTime _transactionDateTime;
		private decimal _price;
		private decimal _quantity;
		private decimal? _currencyConversionRate;
		private readonly SortableBindingList<TradeExpense> _tradeExpenses;
		private readonly SortableBindingList<TradingNote> _tradingNote;

		public Util.Errors MappingErrors => _mappingErrors;
		public Util.Errors ValidationErrors => _validationErrors;

		public PositionType PositionType {
			get => _positionType;
			// Every setter passes SetProperty the backing field by ref, a lambda that yields the
			// property name, and an anonymous object carrying the current value.
			set => SetProperty(ref _positionType, value, () => GetPropertyName(() => PositionType), new { PositionType });
		}

		public string Market {
			get => _market;
			set => SetProperty(ref _market, value, () => GetPropertyName(() => Market), new { Market });
		}

		public string Symbol {
			get => _symbol;
			set => SetProperty(ref _symbol, value, () => GetPropertyName(() => Symbol), new { Symbol });
		}

		public DateTime TransactionDateTime {
			get => _transactionDateTime;
			set => SetProperty(ref _transactionDateTime, value, () => GetPropertyName(() => TransactionDateTime), new { TransactionDateTime });
		}

		public decimal Price {
			get => _price;
			set => SetProperty(ref _price, value, () => GetPropertyName(() => Price), new { Price });
		}

		public decimal Quantity {
			get => _quantity;
			set => SetProperty(ref _quantity, value, () => GetPropertyName(() => Quantity), new { Quantity });
		}

		public decimal? CurrencyConversionRate {
			get => _currencyConversionRate;
			set => SetProperty(ref _currencyConversionRate, value, () => GetPropertyName(() => CurrencyConversionRate), new { CurrencyConversionRate });
		}

		public SortableBindingList<TradeExpense> TradeExpenses => _tradeExpenses;
		public SortableBindingList<TradingNote> TradingNotes => _tradingNote;

		protected TradeBase() {
			_mappingErrors = new Util.Errors();
			_validationErrors = new Util.Errors();
			// These start as empty strings rather than null, so a new trade never exposes a null
			// Market or Symbol.
			_market = string.Empty;
			_symbol = string.Empty;
			_tradeExpenses = new SortableBindingList<TradeExpense>();
			_tradingNote = new SortableBindingList<TradingNote>();
			// The watchers are built after the lists because they take those list instances. The
			// callback sets an item's TradeBase to this owner.
			_tradeExpensesRelation = new ListChangeWatcher<TradeExpense, TradeBase>(this, TradeExpenses, (t, o) => t.TradeBase = o);
			_tradingNoteRelation = new ListChangeWatcher<TradingNote, TradeBase>(this, TradingNotes, (t, o) => t.TradeBase = o);
		}

		public bool Validate() {
			// Clearing first means repeated calls replace the old errors instead of accumulating
			// them. MappingErrors is left untouched.
			ValidationErrors.Clear();

			var validator = GetValidator();

			if (validator.Errors.HasErrors) {
				ValidationErrors.AddErrors(validator.Errors);
			}

			// This returns true exactly when the validator reports no errors, so after a true
			// result ValidationErrors is empty.
			return !validator.Errors.HasErrors;
		}
		
		/// <summary>
		/// The validator's Errors are read straight after this call, with no further method invoked
		/// on it.
		/// </summary>
		protected abstract Validation.Validator.ValidatorBase GetValidator();
		public abstract InstrumentType InstrumentType { get; }
	}
}
