/*
 * Window for entering a new payout, bound to a fresh PayoutObject made by the given repository.
 * The constructor sets up change logging for the session user and links payout-account property
 * changes to this window's PropertyChanged event. OK validates the payout and commits the
 * session's unit of work only when there are no errors, otherwise it shows the errors and leaves
 * the window open. Close just closes the window.
 */
using System.ComponentModel;
using System.Windows;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    [ViewName("NewPayout")]
    public sealed partial class PayoutEditWindow : SessionWindowBase, ICurrencyConversionView, INotifyPropertyChanged
    {
        private readonly PayoutObject _PayoutObject;
        private readonly IObjectRepository<PayoutObject> _PayoutRepository;
        private readonly ChangeLogWriter<PayoutObject> _ChangeLogWriter;
        private readonly PropertyChangedLinks _PropertyChangedLinks;

        public PayoutEditWindow(ViewContext2 parentWindow, IObjectRepository<PayoutObject> payoutRepository) : base(parentWindow, payoutRepository.GetUnitOfWorkProvider())
        {
            _PayoutRepository = payoutRepository;
            // The new object is the one the bindings edit and the one the OK button validates.
            _PayoutObject = payoutRepository.CreateObject<PayoutObject>();
            _ChangeLogWriter = PayoutCollection.CreateChangeLogWriter(Session.UserObject, payoutRepository);
            // Linked property changes are raised through this window's RaisePropertyChanged.
            _PropertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            // The account links are set up before the default account is chosen.
            PayoutAccountLinker.LinkPayoutAccount(_PropertyChangedLinks, this);
            PayoutAccountLinker.SetDefaultAccount(this);

            // USD is the starting currency shown; this goes through SetProperty before any
            // binding exists.
            CurrencyTextBox = "USD";
            InitializeComponent();
        }

        private void ButtonOK_OnClick(object sender, RoutedEventArgs e)
        {
            var validator = new PayoutObjectValidator(PayoutObject);

            // Nothing is committed while any validation error remains.
            if (validator.Errors.HasErrors == false)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }

            // The window stays open so the entries can be corrected.
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region Properties

        /// <summary>
        /// Exposes the window itself as a property.
        /// </summary>
        public SessionWindowBase This => this;

        /// <summary>
        /// Only active accounts are offered.
        /// </summary>
        public SortableBindingList<AccountObject> AccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        public PayoutObject PayoutObject => _PayoutObject;

        private string _CurrencyTextBox;

        public string CurrencyTextBox
        {
            get { return _CurrencyTextBox; }
            // SetProperty stores the value and raises the change notification for CurrencyTextBox.
            set { this.SetProperty(ref _CurrencyTextBox, value, nameof(CurrencyTextBox)); }
        }

        private bool _IsCurrencyConversionRateTextBoxEnabled;

        public bool IsCurrencyConversionRateTextBoxEnabled
        {
            get { return _IsCurrencyConversionRateTextBoxEnabled; }
            set { this.SetProperty(ref _IsCurrencyConversionRateTextBoxEnabled, value, nameof(IsCurrencyConversionRateTextBoxEnabled)); }
        }
        #endregion
    }
}
