/*
 * Edits the currently selected dividend through a two-page wizard backed by the session's unit of
 * work. The constructor reads the selected dividend from the object source and builds both page
 * models from it. Page one's commit and the ticker and action buttons pass this window to shared
 * helpers. Finish validates the dividend against page two's cached quantity models, writes those
 * quantities and commits before closing, while cancel only closes the window.
 */
using System.Windows;
using AvalonWizard;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Income.Common;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
	[ViewName("EditDividend")]
	public sealed partial class EditDividendWindow : SessionWindowBase, IDividendView, IIncomeWizardContext
	{
		private readonly ChangeLogWriter<DividendObject> _changeLogWriter;

		private readonly IModelObjectSource<DividendObject> _dividendSource;

		private IncomeWindowPageOneModel _incomeWindowPageOneModel;

		private IncomeWindowPageTwoModel _incomeWindowPageTwoModel;

		public SessionWindowBase This => this;

		/// <summary>
		/// Both this and DividendObject read SelectedItem from the source on every access, so they
		/// return whatever is selected at that moment.
		/// </summary>
		public IncomeBaseObject IncomeBaseObject => _dividendSource.SelectedItem();

		public DividendObject DividendObject => _dividendSource.SelectedItem();

		public IncomeWindowPageOneModel IncomeWindowPageOneModel
		{
			get
			{
				return _incomeWindowPageOneModel;
			}
			set
			{
				SetProperty(ref _incomeWindowPageOneModel, value, () => this.GetPropertyName(() => IncomeWindowPageOneModel), new { IncomeWindowPageOneModel });
			}
		}

		public IncomeWindowPageTwoModel IncomeWindowPageTwoModel
		{
			get
			{
				return _incomeWindowPageTwoModel;
			}
			set
			{
				SetProperty(ref _incomeWindowPageTwoModel, value, () => this.GetPropertyName(() => IncomeWindowPageTwoModel), new { IncomeWindowPageTwoModel });
			}
		}

		public WizardPage FirstWizardPage => firstPage;

		public EditDividendWindow(ViewContext2 owner, IModelObjectSource<DividendObject> holder) : base(owner, holder.GetUnitOfWorkProvider())
		{
			// The source must be assigned first, because DividendObject, used in the following
			// lines, reads from it.
			_dividendSource = holder;
			_changeLogWriter = DividendQueryFactory.CreateChangeLogWriter(Session.UserObject, holder);
			_incomeWindowPageOneModel = new IncomeWindowPageOneModel(this);
			// Page two starts from the dividend's already assigned quantities and its open share
			// trades.
			_incomeWindowPageTwoModel = new IncomeWindowPageTwoModel(this, DividendObject.AssignedIncomeQuantityObjects, DividendObject.OpenShareTradeObjects);
			// A dividend with no ticker leaves the selected market null.
			_incomeWindowPageOneModel.SelectedMarketObject = DividendObject.StockTickerObject?.MarketObject;
			InitializeComponent();
		}

		private void FirstWizardPage_OnCommit(object sender, WizardPageConfirmEventArgs e)
		{
			WizardPageCommitter.CommitPage(this, e);
		}

		private void ButtonWizardFinish_OnClick(object sender, RoutedEventArgs e)
		{
			DividendObjectValidator dividendObjectValidator = new DividendObjectValidator(DividendObject, IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);
			// When validation fails, nothing is written, the window stays open and the errors are
			// shown instead.
			if (!dividendObjectValidator.Errors.HasErrors)
			{
				// The validated quantity models are passed here, so what gets written matches what
				// was checked.
				IncomeCollectionViewModel<DividendObject, DividendObject>.SyncAssignedQuantities(Session.GetSessionProvider().GetUnitOfWork(), DividendObject, IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);
				// The session is saved only after the quantities have been written.
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
				this.Close();
			}
			else
			{
				ValidationHelpers.ShowValidationErrors(this, dividendObjectValidator.Errors);
			}
		}

		private void Wizard_OnCancelled(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void TickerEditor_OnDefaultButtonClick(object sender, RoutedEventArgs e)
		{
			IncomeWindowHelper.UpdateQuantity(this);
		}

		private void ActionButton_OnClick(object sender, RoutedEventArgs e)
		{
			IncomeWindowHelper.AssignQuantities(this);
		}
	}
}
