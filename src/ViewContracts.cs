/*
 * View contracts the view models and presenters are written against; each window implements the
 * one of its view model (see the implementing lists of the windows).
 */

using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.ImportTransaction;

public interface IAccountEntity : ICollectionView, IDispatcherHost {
}

public interface IValidatable : IAccountEntity, ICollectionView, IDispatcherHost {
}

public interface IDataBindable : IAccountEntity, ICollectionView, IDispatcherHost {
}

public interface IActivatable : ICollectionView, IDispatcherHost {
}

public interface AccountTransactionsHost : IActivatable, ICollectionView, IDispatcherHost {
}

public interface Tab : IActivatable, ICollectionView, IDispatcherHost {
}

public interface IStringSetting : ICollectionView, IDispatcherHost {
	string GetInputText();

	bool TryGetInput(out string path);
}

public interface IntermediateAssistantWindow : IStringSetting, ICollectionView, IDispatcherHost {
}

public interface CsvImportWizardModel : IStringSetting, ICollectionView, IDispatcherHost {
}

public interface ICsvColumnView : ICollectionView, IDispatcherHost {
	void ShowNewCsvDataColumnWindow(ViewContext2 context, IObjectRepository<CsvDataColumnObject> source);

	void ShowEditCsvDataColumnWindow(ViewContext2 context, IObjectCollection<CsvDataColumnObject, CsvDataColumnObject> mapping);
}

public interface IEditorView : ICsvColumnView, ICollectionView, IDispatcherHost {
}

public interface IViewContract : ICsvColumnView, ICollectionView, IDispatcherHost {
}

public interface SettingsDialogModel : IDispatcherHost {
}

public interface IDataBound : ICollectionView, IDispatcherHost {
}

public interface IViewContent : IDataBound, ICollectionView, IDispatcherHost {
}

public interface IDialogHost : IDataBound, ICollectionView, IDispatcherHost {
}

public interface TradeGroupPageModel : IDataBound, ICollectionView, IDispatcherHost {
}

public interface TradeGroupUnionPageModel : IDataBound, ICollectionView, IDispatcherHost {
}

public interface IParameterEditor : ICollectionView, IDispatcherHost {
}

public interface ViewContext : IParameterEditor, ICollectionView, IDispatcherHost {
}

public interface IAlertView2 : ICollectionView, IDispatcherHost {
}

public interface IAlertPresenter : IAlertView2, ICollectionView, IDispatcherHost {
}

/// <summary>
/// The window an existing alert is edited in.
/// </summary>
public interface IEditAlertView : IAlertView2, ICollectionView, IDispatcherHost {
}

public interface IEditableEntity : ICollectionView, IDispatcherHost {
}

public interface CurrencyMapView : IEditableEntity, ICollectionView, IDispatcherHost {
}

public interface PageContext2 : ITradeExpenseFormulaView, ICollectionView, IDispatcherHost {
}

public interface buj : ITradeExpenseFormulaView, ICollectionView, IDispatcherHost {
}

public interface PageContext : IFormulaCollectionView, ICollectionView, IDispatcherHost {
}

public interface IRenamable : IFormulaCollectionView, ICollectionView, IDispatcherHost {
	void SetEditorText(string text);
}

public interface ItemOwner : ICurrencyLoader, IDispatcherHost {
}

public interface IPresenter : ICurrencyLoader, IDispatcherHost {
}

public interface GridOwner : IGridColumnView, ICollectionView, IDispatcherHost {
}

public interface ITradeGroupView : ICollectionView, IDispatcherHost {
	void ShowNewTradeGroupUnion(ViewContext2 context, IModelHolder<TradeGroupUnionObject> unions);

	void ShowEditTradeGroupUnion(ViewContext2 context, IModelCollection<TradeGroupUnionObject, TradeGroupUnionObject> unionSource);
}

public interface IAccountView : ICollectionView, IDispatcherHost {
	void ShowNewAccountWindow(ViewContext2 context, IObjectRepository<AccountObject> accountCollection);

	void ShowEditAccountWindow(ViewContext2 context, IModelObjectSource<AccountObject> accountSet);

	void ShowAccountTransactions(ViewContext2 context, AccountObject account);
}

public interface IAccountTransactionView : ICollectionView, IDispatcherHost {
	void ShowTransactionWindow(ViewContext2 viewContext, IObjectRepository<AccountTransactionObject> repository);

	void ShowEditTransactionWindow(ViewContext2 viewContext, IModelObjectSource<AccountTransactionObject> source);
}

public interface IBrokerageFormulaView : ICollectionView, IDispatcherHost {
	void ShowNewBrokerageFormulaWindow(ViewContext2 viewContext, IObjectRepository<BrokerageFormulaObject> repository);

	void ShowEditBrokerageFormulaWindow(ViewContext2 viewContext, IModelObjectSource<BrokerageFormulaObject> source);

	void ShowSetupParametersWindow(ViewContext2 viewContext, ModelKey<BrokerageFormulaObject> key);

	void ShowErrors(PortfolioManager.Util.Errors errors);

	void ShowMessages(IEnumerable<OperationOutcome> items);

	bool ShowSaveFileDialog(string title, string fileName, out string filePath);

	bool ShowOpenFileDialog(string title, out string filePath);
}

public interface IJournalView : ICollectionView, IDispatcherHost {
	void ShowDataFeedWindow(ViewContext2 view, DataFeedManager2 manager);

	void ShowActiveFeedWindow(ViewContext2 view, DataFeedManager2 manager, PortfolioManager.Controller.ActiveDataFeed dataFeed);
}

public interface IAlertView : ICollectionView, IDispatcherHost {
	void ShowAlertWindow(ViewContext2 context, IModelHolder<AlertObject> alerts);

	void ShowEditAlertWindow(ViewContext2 context, IModelCollection<AlertObject, AlertObject> alertSource);

	void OpenSetupAlertParametersView(ViewContext2 context, AlertObject alert);
}

public interface ICsvTemplateView : ICollectionView, IDispatcherHost {
	void AddDataTemplateDialog(ViewContext2 dialogOwner, IObjectRepository<CsvDataTemplateObject> repository);

	void EditDataTemplateDialog(ViewContext2 dialogOwner, IModelCollection<CsvDataTemplateObject, CsvDataTemplateObject> templates);

	void ShowErrorPopup(PortfolioManager.Util.Errors errors);

	void ShowProcessedSummaryPopup(System.Collections.Generic.IEnumerable<OperationOutcome> summaries);

	bool ShowSaveFileDialog(string title, string subtitle, out string fileName);

	bool ShowOpenFileDialog(string title, out string fileName);
}

public interface ISelectBackupView : IDispatcherHost {
}

public interface IImageViewer : IDispatcherHost {
	void SetScreenshot(System.Windows.Media.Imaging.BitmapImage img);

	bool TryGetSavePath(string first, string second, out string path);

	System.IDisposable ShowLoadingIndicator();
}

public interface IPresentedView : IDispatcherHost {
}

public interface IViewModelHost : IDispatcherHost {
}

public interface IViewHost : IDispatcherHost {
}

public interface CurrencyConversionCalcView : IDispatcherHost {
}

public interface EvaluationView : IDispatcherHost {
}

public interface IStringResolver : IDispatcherHost {
	FileDialogResult ShowSelectKeyFileDialog(string initialDirectory);

	FileDialogResult ShowSaveKeyFileDialog(string licensedTo, string initialDirectory);

	System.Windows.MessageBoxResult ShowMessage(string caption, string text, System.Windows.MessageBoxImage image, System.Windows.MessageBoxButton button = System.Windows.MessageBoxButton.OK);

	bool ShowConfirmDialog(string caption, string text);

	void ShowLicenseInstallFailureMessage(string computerId, string ownerContactInfo, string failureReason);

	LicenseSavedPromptResult ShowLicenseSavedMessageAndPrompt(string fileName, string contactName, string contactEmail, string contactPhone);

	void AddPropertyBindingsRuleToTrackLicenseStatusTextValidationProblems();
}

public interface CommandContext : IDispatcherHost {
}

/// <summary>
/// A panel the document area opens, showing its bar view; it loads its data when shown.
/// </summary>
public interface IDataRequest {
	void LoadView();

	Views.MainBarView ViewPanelState();
}
