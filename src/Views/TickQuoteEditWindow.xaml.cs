/*
 * Dialog for entering a new tick quote. The constructor builds a TickQuote with every numeric
 * argument zero, the current local time and New status; the form edits it and Save validates it.
 * Nothing is persisted here: on a valid save, SaveClicked becomes true and the caller takes
 * TickQuote from the window.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PortfolioManager.TickerDataUtil.Quote;
using PortfolioManager.Validation.Validator.TickerDataUtil.Quote;
#pragma warning disable 1591
namespace Views
{
    [SuppressMessage( "ReSharper", "UnusedMember.Global" )]
    [SuppressMessage( "ReSharper", "InconsistentNaming" )]
    [ViewName( "NewTickQuote" )]
    public sealed partial class TickQuoteEditWindow : ErrorHandlingWindowBase
    {
        private readonly TickQuote _tickQuote;
        private bool _saveClicked;

        public TickQuoteEditWindow()
        {
            _tickQuote = new TickQuote( 0, 0, 0, 0, 0, 0, 0, DateTime.Now, 0, 0, QuoteStatus.New );
            SaveClicked = false;
            InitializeComponent();
        }

        public TickQuote TickQuote => _tickQuote;

        public bool SaveClicked { get => _saveClicked; private set => _saveClicked = value; }

        private void CancelButton_OnClick( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void SaveButton_OnClick( object sender, RoutedEventArgs e )
        {
            var validator = new TickQuoteValidator( TickQuote );
            if ( !validator.Errors.HasErrors )
            {
                // SaveClicked stays false for Cancel or any other close, so callers must check it
                // before using TickQuote.
                SaveClicked = true;
                Close();
                return;
            }

            ValidationHelpers.ShowValidationErrors( this, validator.Errors );
        }
    }
}
