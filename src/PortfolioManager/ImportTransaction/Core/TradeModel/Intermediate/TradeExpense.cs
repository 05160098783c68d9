/*
 * Represents one cost attached to an imported trade, with a type and an amount, and carries its
 * own mapping and validation error sets as TradeBase does. Validate rebuilds ValidationErrors from
 * a freshly built TradeExpenseValidator and reports whether it found none.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate {
	public class TradeExpense : Util.Binding.SimpleBindableObject {
		private readonly Util.Errors _mappingErrors;
		private readonly Util.Errors _validationErrors;
		/// <summary>
		/// This is the back-reference to the owning trade. TradeBase's expense-list callback
		/// assigns it, and it is null on a new expense.
		/// </summary>
		private TradeBase _tradeBase;
		private TradeExpenseType _tradeExpenseType;
		private decimal _amount;

		public Util.Errors MappingErrors => _mappingErrors;
		public Util.Errors ValidationErrors => _validationErrors;

		public TradeBase TradeBase {
			get => _tradeBase;
			set => SetProperty(ref _tradeBase, value, () => GetPropertyName(() => TradeBase), new { this.TradeBase });
		}

		public TradeExpenseType TradeExpenseType {
			get => _tradeExpenseType;
			set => SetProperty(ref _tradeExpenseType, value, () => GetPropertyName(() => TradeExpenseType), new { TradeExpenseType });
		}

		public decimal Amount {
			get => _amount;
			set => SetProperty(ref _amount, value, () => GetPropertyName(() => Amount), new { Amount });
		}

		public TradeExpense() {
			_mappingErrors = new Util.Errors();
			_validationErrors = new Util.Errors();
		}

		public bool Validate() {
			ValidationErrors.Clear();
			// A new validator is built on each call, so the result reflects the values held at
			// that moment.
			var validator = new Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate.TradeExpenseValidator(this);

			if (validator.Errors.HasErrors) {
				ValidationErrors.AddErrors(validator.Errors);
			}

			return !validator.Errors.HasErrors;
		}
	}
}
