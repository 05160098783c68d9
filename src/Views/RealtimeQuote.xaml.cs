/*
 * A dialog that edits a new RealtimeQuote, which starts with zero values, the current time and New
 * status. Submit runs RealtimeQuoteValidator: valid input sets SaveClicked and closes the window,
 * and invalid input shows the errors and keeps it open.
 */
using PortfolioManager.TickerDataUtil.Quote;
using PortfolioManager.Validation.Validator.TickerDataUtil.Quote;
using System;
using System.Windows;

namespace Views
{
    [ViewName("NewRealtimeQuote")]
    public partial class NewRealtimeQuote : ErrorHandlingWindowBase
    {
        private readonly RealtimeQuote _realtimeQuote = new RealtimeQuote(0, 0, 0, 0, 0, DateTime.Now, 0, 0, QuoteStatus.New);

        public RealtimeQuote RealtimeQuote => _realtimeQuote;
        /// <summary>
        /// Callers read this after the window closes. It stays false after Cancel or any close that
        /// does not follow a valid submit.
        /// </summary>
        public bool SaveClicked {get; private set;} = false;

        public NewRealtimeQuote()
        {
            InitializeComponent();
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Submit_OnClick(object sender, RoutedEventArgs e)
        {
            var realtimeQuoteValidator = new RealtimeQuoteValidator(RealtimeQuote);
            if (!realtimeQuoteValidator.Errors.HasErrors)
            {
                SaveClicked = true;
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, realtimeQuoteValidator.Errors);
            }
        }
    }
}
