/*
 * Holds one free-text note attached to an imported trade and mirrors TradeExpense. It has a
 * back-reference assigned through TradeBase's note-list callback, separate mapping and validation
 * error sets, and a Validate that rebuilds ValidationErrors from a new TradingNoteValidator.
 */
using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate {
	public class TradingNote : Util.Binding.SimpleBindableObject {
		private readonly Util.Errors _mappingErrors;
		private readonly Util.Errors _validationErrors;
		private TradeBase _tradeBase;
		/// <summary>
		/// This field is not initialised, so Text is null on a new note, unlike Market and Symbol
		/// on TradeBase.
		/// </summary>
		private string _text;

		public Util.Errors MappingErrors => _mappingErrors;
		public Util.Errors ValidationErrors => _validationErrors;

		public TradeBase TradeBase {
			get => _tradeBase;
			set => SetProperty(ref _tradeBase, value, () => GetPropertyName(() => TradeBase), new { this.TradeBase });
		}

		public string Text {
			get => _text;
			set => SetProperty(ref _text, value, () => GetPropertyName(() => Text), new { Text });
		}

		public TradingNote() {
			_mappingErrors = new Util.Errors();
			_validationErrors = new Util.Errors();
		}

		public bool Validate() {
			ValidationErrors.Clear();
			var validator = new TradingNoteValidator(this);

			if (validator.Errors.HasErrors) {
				ValidationErrors.AddErrors(validator.Errors);
			}

			return !validator.Errors.HasErrors;
		}
	}
}
