using PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.Util.Binding;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Util;
using System;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// The 'Trade Model' used in the export
    /// </summary>
    public class TradingNote : SimpleBindableObject
    {
        #region private members

        /// <summary>
        /// Both error collections are created once in the constructor and never replaced, so views
        /// bound to MappingErrors or ValidationErrors keep the same instance for the life of the
        /// note.
        /// </summary>
        private readonly Errors _mappingerrors;
        private readonly Errors _validationerrors;

        private TradeBase _tradeBase;

        private string _title;
        private DateTime _datetime;
        private TradingNoteType _tradingNoteType;
        private string _text;


        #endregion

        /// <summary>
		/// Initializes a new instance
		/// </summary>
        public TradingNote()
        {
            _mappingerrors = new Errors();
            _validationerrors = new Errors();
        }

        #region public properties


        /// <summary>
        /// Contains mapping errors, which occurred while the mapping from the Intermediate Trade Object was performed
        /// </summary>
        public Errors MappingErrors
        {
            get { return _mappingerrors; }
        }

        /// <summary>
        /// Contains validation errors, which occurred after the mapping was successfully performed.
        /// Those errors contain missing properties, recognized when validating the Trade Core Model against the final database structure
        /// </summary>
        public Errors ValidationErrors
        {
            get { return _validationerrors; }
        }

        /// <summary>
        /// When set, this TradingNote relates to a specific Trade
        /// </summary>
        public TradeBase TradeBase
        {
            get { return _tradeBase; }
            // SetProperty gets the property name from the expression, so renaming a property
            // updates the change notification with it.
            set { SetProperty(ref _tradeBase, value, () => TradeBase); }
        }

        /// <summary>
        /// The Title of the TradeingNote
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, () => Title); }
        }
        /// <summary>
        /// The date and time when the Note was created
        /// </summary>
        public DateTime DateTime
        {
            get { return _datetime; }
            set { SetProperty(ref _datetime, value, () => DateTime); }
        }

        /// <summary>
        /// The type of the Trading Note
        /// </summary>
        public TradingNoteType TradingNoteType
        {
            get { return _tradingNoteType; }
            set { SetProperty(ref _tradingNoteType, value, () => TradingNoteType); }
        }

        /// <summary>
        /// The main Text of the TradingNote
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value, () => Text); }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Validates the current Trade object including associated objects. It uses a Fluent Validator to perform the validation
        /// Validation errors are stored in the ValidationErrors property
        /// Validation is used when authoring the export file, to recognize missing properties, which would cause the mapping into
        /// PMS Trade Core Model to fail
        /// </summary>
        /// <returns>Returns true, if the Trade object is valid, else false</returns>
        public bool Validate()
        {
            // Cleared first so that errors from an earlier run don't stay once the note has been
            // corrected; a second call only reports the current state.
            ValidationErrors.Clear();

            // validation independent from database schema
            var validator = new TradingNoteValidator(this);

            // Errors are copied only when some exist, leaving ValidationErrors empty after the
            // clear when the note passes.
            if (validator.Errors.HasErrors)
                ValidationErrors.AddErrors(validator.Errors);

            // The result comes from the validator's own errors, not from ValidationErrors, so it
            // does not depend on what AddErrors does with them.
            return !validator.Errors.HasErrors;
        }
        #endregion

    }
}
