/*
 * Runs the wizard that records a new dividend. The constructor creates a fresh dividend record
 * from the repository and builds the two page models. Those models, together with the shared
 * income helpers, then fill in the income details and the quantities assigned to open share
 * trades, reaching this window through the context properties it exposes. On finish the record is
 * validated together with those quantities, and only then are the quantities written and the
 * session's unit of work committed. Cancelling closes the window without reaching that commit.
 */
using AvalonWizard;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Income.Common;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System;
using System.Windows;

namespace Views
{
    [ViewName("NewDividend")]
    public sealed partial class DividendWizardWindow : SessionWindowBase, IDividendView, IIncomeWizardContext
    {
        private readonly IObjectRepository<DividendObject> dataSource;
        /// <summary>
        /// Created once and never replaced, so every page and helper edits the same record that the
        /// finish handler validates and commits.
        /// </summary>
        private readonly DividendObject dividendObject;
        private readonly ChangeLogWriter<DividendObject> dividendChangeLog;

        /// <summary>
        /// Both page models are assigned in the constructor before InitializeComponent runs, so
        /// they already exist when the window's components are created.
        /// </summary>
        private IncomeWindowPageOneModel incomeWindowPageOneModel;
        private IncomeWindowPageTwoModel incomeWindowPageTwoModel;

        public DividendWizardWindow(ViewContext2 viewContext, IObjectRepository<DividendObject> dataSource) : base(viewContext, dataSource.GetUnitOfWorkProvider())
        {
            this.dataSource = dataSource;
            this.dividendObject = dataSource.CreateObject<DividendObject>(Array.Empty<object>());
            this.dividendChangeLog = DividendQueryFactory.CreateChangeLogWriter(this.Session.UserObject, dataSource);

            this.incomeWindowPageOneModel = new IncomeWindowPageOneModel(this);
            // Page two gets the dividend's own assigned-quantity and open-share-trade collections,
            // so its edits are tied to this record.
            this.incomeWindowPageTwoModel = new IncomeWindowPageTwoModel(this, this.DividendObject.AssignedIncomeQuantityObjects, this.DividendObject.OpenShareTradeObjects);
            IncomeWindowHelper.SetDefaultMarket(this);
            this.InitializeComponent();
        }

        private void OnFirstWizardPageCommit(object sender, WizardPageConfirmEventArgs e)
        {
            WizardPageCommitter.CommitPage(this, e);
        }

        private void OnWizardFinished(object sender, RoutedEventArgs e)
        {
            // Validation checks the record together with page two's cached assigned-quantity
            // models, and nothing is written unless it reports no errors.
            var validator = new DividendObjectValidator(this.DividendObject, this.IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);

            if (!validator.Errors.HasErrors)
            {
                // The assigned quantities are added to the unit of work before the commit so that
                // the commit includes them alongside the dividend.
                IncomeCollectionViewModel<DividendObject, DividendObject>.CreateAssignedQuantities(this.Session.GetSessionProvider().GetUnitOfWork(), this.DividendObject, this.IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);
                this.Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                // The window closes only after a successful commit; when validation fails it stays
                // open with its data so the errors can be corrected.
                this.Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        private void OnWizardCancelled(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnQuantityEditDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Both button handlers defer to the shared income helper, passing this window as the
            // context it works on.
            IncomeWindowHelper.UpdateQuantity(this);
        }

        private void OnConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            IncomeWindowHelper.AssignQuantities(this);
        }

        /// <summary>
        /// Lets helpers working through the wizard context reach the window itself.
        /// </summary>
        public SessionWindowBase This => this;

        /// <summary>
        /// Returns the same object as DividendObject, typed as the income base so the shared income
        /// code can handle it.
        /// </summary>
        public IncomeBaseObject IncomeBaseObject => this.dividendObject;

        public DividendObject DividendObject => this.dividendObject;

        public IncomeWindowPageOneModel IncomeWindowPageOneModel
        {
            get
            {
                return this.incomeWindowPageOneModel;
            }

            set
            {
                // The change goes through SetProperty along with a callback for the property name
                // and a holder wrapping the value held before the change.
                this.SetProperty<IncomeWindowPageOneModel, ValueHolder<IncomeWindowPageOneModel>>(ref this.incomeWindowPageOneModel, value, new Func<string>(this.GetIncomeWindowPageOneModelName), new ValueHolder<IncomeWindowPageOneModel>(this.IncomeWindowPageOneModel));
            }
        }

        public IncomeWindowPageTwoModel IncomeWindowPageTwoModel
        {
            get
            {
                return this.incomeWindowPageTwoModel;
            }

            set
            {
                this.SetProperty<IncomeWindowPageTwoModel, ValueHolder<IncomeWindowPageTwoModel>>(ref this.incomeWindowPageTwoModel, value, new Func<string>(this.GetIncomeWindowPageTwoModelName), new ValueHolder<IncomeWindowPageTwoModel>(this.IncomeWindowPageTwoModel));
            }
        }

        public WizardPage FirstWizardPage
        {
            get
            {
                return this.firstWizardPage;
            }
        }

        private string GetIncomeWindowPageOneModelName()
        {
            // The name comes from an expression rather than a literal, so it follows the property
            // if it is renamed.
            return this.GetPropertyName<IncomeWindowPageOneModel>(() => this.IncomeWindowPageOneModel);
        }

        private string GetIncomeWindowPageTwoModelName()
        {
            return this.GetPropertyName<IncomeWindowPageTwoModel>(() => this.IncomeWindowPageTwoModel);
        }
    }

    public sealed class AccountControlResources : CurrencySelector
    {
        private static readonly DependencyRegistry2 registry;

        static AccountControlResources()
        {
            // Builds one registry for the type, pairing CurrencyObjectsProperty with an array that
            // holds only SelectedCurrencyObjectProperty.
            registry = new DependencyRegistry2(typeof(AccountControlResources), CurrencySelector.CurrencyObjectsProperty, new DependencyProperty[] { CurrencySelector.SelectedCurrencyObjectProperty });
        }
    }
}
