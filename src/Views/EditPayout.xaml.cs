/*
 * Backs a window for editing the payout currently selected in a payout source. The constructor
 * creates a change-log writer for the session user, sets up property-change links for the payout
 * account, and loads a localized currency label, all before InitializeComponent loads the XAML.
 * The two bindable properties raise change notifications through SetProperty. Save runs the payout
 * validator and commits the session only when it reports no errors, while Cancel just closes.
 */
using System.ComponentModel;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.FileLinker;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for EditPayout.xaml
    /// </summary>
    [ViewName("EditPayout")]
    public sealed partial class PayoutEditWindow2: SessionWindowBase, ICurrencyConversionView, INotifyPropertyChanged
    {
        private readonly IModelObjectSource<PayoutObject> payoutSource;
        private readonly ChangeLogWriter<PayoutObject> changeLogWriter;
        private readonly PropertyChangedLinks propertyLinks;
        private readonly FileLinker _fileLinker = new FileLinker();

        private string currencyText;

        private bool isConversionRateEnabled;

        public PayoutEditWindow2(ViewContext2 viewContext, IModelObjectSource<PayoutObject> payoutSource): base(viewContext, payoutSource.GetUnitOfWorkProvider())
        {
            this.payoutSource = payoutSource;
            // The writer is built from the session's user and the same payout source that the
            // window edits.
            changeLogWriter = PayoutCollection.CreateChangeLogWriter(Session.UserObject, payoutSource);
            // Notifications from the links are raised through this window's RaisePropertyChanged,
            // so bindings on this window see them.
            propertyLinks = new PropertyChangedLinks(RaisePropertyChanged);
            PayoutAccountLinker.LinkPayoutAccount(propertyLinks, this);
            // Assigning through the property rather than the field sends the localized
            // CurrencyUnit text through SetProperty, so a change notification is raised.
            CurrencyTextBox = _fileLinker.Get<LanguageFileLink, string>(LanguageFileLink.LanguageKey.CurrencyUnit);

            InitializeComponent();
        }

        public SessionWindowBase This => this;

        public SortableBindingList<AccountObject> AccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        /// <summary>
        /// This is read from the source on every access, so Save validates whatever item is
        /// selected at the moment of the click.
        /// </summary>
        public PayoutObject PayoutObject => payoutSource.SelectedItem();

        public string CurrencyTextBox
        {
            get { return currencyText; }
            set
            {
                SetProperty(ref currencyText, value, BuildCurrencyTextGetter, new { CurrencyTextBox });
            }
        }

        public bool IsCurrencyConversionRateTextBoxEnabled
        {
            get { return isConversionRateEnabled; }
            set
            {
                SetProperty(ref isConversionRateEnabled, value, BuildConversionEnabledGetter, new { IsCurrencyConversionRateTextBoxEnabled });
            }
        }

        /// <summary>
        /// Validation runs on the selected payout as it stands; the session commits and the window
        /// closes only when there are no errors, otherwise it stays open with the errors shown.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            PayoutObjectValidator validator = new PayoutObjectValidator(PayoutObject);
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().CommitChanges();
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        /// <summary>
        /// Closes without calling CommitChanges.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Passed to SetProperty as the source of the property name, which is resolved from the
        /// lambda rather than written as a string literal.
        /// </summary>
        private string BuildCurrencyTextGetter()
        {
            return this.GetPropertyName(() => CurrencyTextBox);
        }

        private string BuildConversionEnabledGetter()
        {
            return this.GetPropertyName(() => IsCurrencyConversionRateTextBoxEnabled);
        }
    }
}
