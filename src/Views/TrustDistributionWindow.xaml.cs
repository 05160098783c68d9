/*
 * A two-page wizard window for creating a new trust distribution. The constructor creates the
 * object, its change log writer and both page models, sets a default market, and only then loads
 * the XAML. The window implements IIncomeWizardContext, so the shared income helpers and the page
 * handler act on it through that interface. Each page confirm is validated by
 * TrustDistributionPageHandler. Finishing validates the whole object together with the quantities
 * cached by page two. If that passes, it creates those assigned quantities in the unit of work,
 * commits and closes.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;
using PortfolioManager.UI.Window.Income.Common;
using AvalonWizard;

namespace Views
{
    /// <summary>
    /// Interaction logic for TrustDistributionWindow.xaml
    /// </summary>
    [ViewName("NewTrustDistribution")]
    public sealed partial class TrustDistributionWindow : SessionWindowBase, ITrustDistributionView, IIncomeWizardContext
    {
        private readonly IObjectRepository<TrustDistributionObject> _trustDistributionCollection;
        private readonly TrustDistributionObject _trustDistributionObject;
        private readonly ChangeLogWriter<TrustDistributionObject> _changeLogWriter;

        public TrustDistributionWindow(ViewContext2 viewContext, IObjectRepository<TrustDistributionObject> trustDistributionCollection)
            : base(viewContext, trustDistributionCollection.GetUnitOfWorkProvider())
        {
            _trustDistributionCollection = trustDistributionCollection;
            _trustDistributionObject = trustDistributionCollection.CreateObject<TrustDistributionObject>();
            // Built from Session.UserObject, which is available because the base constructor has
            // already run.
            _changeLogWriter = TrustDistributionListFactory.CreateChangeLogWriter(Session.UserObject, trustDistributionCollection);

            // Init wizard page one/non-securities data model
            _incomeWindowPageOneModel = new IncomeWindowPageOneModel(this);

            // Init wizard page two/securities data model
            _incomeWindowPageTwoModel = new IncomeWindowPageTwoModel(this, TrustDistributionObject.AssignedIncomeQuantityObjects, TrustDistributionObject.OpenShareTradeObjects);

            // Called after both page models are assigned and before InitializeComponent loads the
            // XAML.
            IncomeWindowHelper.SetDefaultMarket(this);

            InitializeComponent();
        }

        /// <summary>
        /// Passes the window and the confirm event args to the page handler, which checks the page
        /// being left.
        /// </summary>
        private void OnCommit(object sender, WizardPageConfirmEventArgs e)
        {
            TrustDistributionPageHandler.ValidateTrustDistribution(this, e);
        }

        private void OnFinished(object sender, RoutedEventArgs e)
        {
            // The cached assigned-quantity models from page two are validated together with the
            // object, so quantities entered in the wizard are checked before anything is saved.
            var validator = new TrustDistributionObjectValidator(TrustDistributionObject, IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);

            if (!validator.Errors.HasErrors)
            {
                // The assigned quantities are added to the same unit of work before the commit, so
                // they are saved in one commit with the distribution.
                IncomeCollectionViewModel<TrustDistributionObject, TrustDistributionObject>.CreateAssignedQuantities(Session.GetSessionProvider().GetUnitOfWork(), TrustDistributionObject, IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);

                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
            }
            else
            {
                // Nothing is committed and the wizard stays open so the entries can be corrected.
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        private void OnCancelled(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnValueEditorDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The default button of the value editor recalculates the quantity through the shared
            // helper.
            IncomeWindowHelper.UpdateQuantity(this);
        }

        private void OnLookupButtonClick(object sender, RoutedEventArgs e)
        {
            // The lookup button fills in assigned quantities through the shared helper.
            IncomeWindowHelper.AssignQuantities(this);
        }

        #region Properties

        /// <summary>
        /// Lets the shared helpers reach this window as a SessionWindowBase through the context
        /// interface.
        /// </summary>
        public SessionWindowBase This => this;

        /// <summary>
        /// Lets shared income code treat the trust distribution as its generic income object.
        /// </summary>
        public IncomeBaseObject IncomeBaseObject => TrustDistributionObject;

        public TrustDistributionObject TrustDistributionObject => _trustDistributionObject;

        private IncomeWindowPageOneModel _incomeWindowPageOneModel;
        public IncomeWindowPageOneModel IncomeWindowPageOneModel
        {
            get => _incomeWindowPageOneModel;

            // The constructor writes the backing field directly, before the XAML exists, so later
            // replacements go through SetProperty and raise the change notification.
            set => SetProperty(ref _incomeWindowPageOneModel, value, () => GetPropertyName(() => IncomeWindowPageOneModel), new { IncomeWindowPageOneModel });
        }

        private IncomeWindowPageTwoModel _incomeWindowPageTwoModel;
        public IncomeWindowPageTwoModel IncomeWindowPageTwoModel
        {
            get => _incomeWindowPageTwoModel;

            set => SetProperty(ref _incomeWindowPageTwoModel, value, () => GetPropertyName(() => IncomeWindowPageTwoModel), new { IncomeWindowPageTwoModel });
        }

        /// <summary>
        /// SummaryWizardPage is a named XAML element, so this returns a value only after
        /// InitializeComponent has run.
        /// </summary>
        public WizardPage FirstWizardPage => SummaryWizardPage;
        #endregion
    }
}
