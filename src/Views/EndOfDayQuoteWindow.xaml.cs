/*
 * A dialog for entering a new end-of-day quote, which starts with all numeric fields zero, the
 * current time and status New. OK validates the quote, then either shows the errors or sets
 * SaveClicked and closes. After the dialog closes, the caller checks SaveClicked before using
 * EndOfDayQuote.
 */
using PortfolioManager.TickerDataUtil.Quote;
using PortfolioManager.Validation.Validator.TickerDataUtil.Quote;

using System;
using System.Windows;

namespace Views
{
    [ViewName("NewEndOfDayQuote")]
    public sealed partial class EndOfDayQuoteWindow
    {
        public EndOfDayQuote EndOfDayQuote { get; }

        /// <summary>
        /// Stays false when the window is closed through the close button or any path other than a
        /// valid OK.
        /// </summary>
        public bool SaveClicked { private set; get; }
        
        public EndOfDayQuoteWindow()
        {
            EndOfDayQuote = new EndOfDayQuote(0d, 0d, 0d, 0d, 0d, 0d, DateTime.Now, 0d, 0d, QuoteStatus.New);

            SaveClicked = false;

            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            EndOfDayQuoteValidator endOfDayQuoteValidator = new EndOfDayQuoteValidator(EndOfDayQuote);

            // On validation errors the window stays open so the user can correct the values.
            if (endOfDayQuoteValidator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(this, endOfDayQuoteValidator.Errors);
            }
            else
            {
                SaveClicked = true;

                Close();
            }
        }
    }
}
