/*
 * Dialog for editing the currency pair ticker currently selected in a source. The base session is
 * built from the source's unit-of-work provider. Accepting validates the selected ticker and
 * commits only if there are no errors; cancelling closes without committing.
 */
using PortfolioManager;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System.Windows;
using System.Windows.Controls;


namespace Views {
    /// <summary>
    /// Interaction logic for EditCurrencyPairTickerOK.xaml
    /// </summary>
    [ViewNameAttribute("EditCurrencyPairTicker")]
    public sealed partial class EditCurrencyPairTickerWindow : SessionWindowBase {
        private readonly IModelObjectSource<CurrencyPairTickerObject> source;
        private readonly ChangeLogWriter<CurrencyPairTickerObject> tickerChangeLog;

        public EditCurrencyPairTickerWindow(ViewContext2 context, IModelObjectSource<CurrencyPairTickerObject> source) :
            base(context, source.GetUnitOfWorkProvider()) {
            this.source = source;
            // Session.UserObject is read here, after the base constructor has set up the session.
            this.tickerChangeLog = TickerRepository.CreateChangeLogWriter<CurrencyPairTickerObject>(Session.UserObject, source);
            this.InitializeComponent();
        }


        public CurrencyPairTickerObject CurrencyPairTickerObject {
            get {
                // Re-read on every access, so it reflects the source's current selection.
                return this.source.SelectedItem();
            }
        }

        private void cancelButtonClick(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void acceptButtonClick(object sender, RoutedEventArgs e) {
            CurrencyPairTickerObjectValidator validator =
                new CurrencyPairTickerObjectValidator(this.CurrencyPairTickerObject, true);
            // On errors the dialog stays open and nothing is committed.
            if (validator.Errors.HasErrors) {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            } else {
                // Commit runs only after validation passes, then the window closes.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
            }
        }
    }
}
