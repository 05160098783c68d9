/*
 * View contracts built on the WPF Dispatcher, with IDispatcherHost at the base of every view here.
 * ICollectionView adds the new-formula and new-currency windows, and most views build on it. Each
 * ShowNew method receives an IObjectRepository. Each ShowEdit method receives either an
 * IModelObjectSource, which exposes SelectedItem and DeleteSelectedItem, or an IObjectCollection
 * map.
 */
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Gives a view's Dispatcher, which is used to reach the WPF UI thread, and lets callers close it, set or
/// reset the cursor.
/// </summary>
public interface IDispatcherHost {
	/// <summary>
	/// WPF objects may only be touched on the thread that owns them, so code running on other
	/// threads should go through this Dispatcher's Invoke or BeginInvoke.
	/// </summary>
	System.Windows.Threading.Dispatcher Dispatcher {
		get;
	}

	IMessageBoxService GetSelectionState();

	void Close();

	void ResetCursor();

	void SetCursor(System.Windows.Input.Cursor cursor);
}

public interface ICollectionView : IDispatcherHost {
	void ShowNewFormulaWindow(ViewContext2 context, IObjectRepository<PortfolioManager.DatabaseModel.Formula.FormulaObject> formulas);

	void ShowNewCurrencyWindow(IObjectRepository<CurrencyObject> currencies);
}

/// <summary>
/// Listing IDispatcherHost again adds nothing, because ICollectionView already inherits it; the
/// same holds for the interfaces below.
/// </summary>
public interface IFormulaCollectionView : ICollectionView, IDispatcherHost {
	string GetDisplayText();
}

public interface IGridColumnView : ICollectionView, IDispatcherHost {
	void ShowNewCustomGridColumnWindow(ViewContext2 context, IObjectRepository<CustomGridColumnObject> columns);

	void ShowEditCustomGridColumnWindow(ViewContext2 context, IObjectCollection<CustomGridColumnObject, CustomGridColumnObject> columnMap);
}

/// <summary>
/// This has the same members as IObjectSettingsPageView but is a separate type. An object that
/// implements only one of them cannot be passed where the other is expected.
/// </summary>
public interface IObjectSettingsDialogView : ICollectionView, IDispatcherHost {
	void ShowObjectSettingsDialog(PortfolioManager.ObjectSetting.IObjectSettings settings);

	void ShowPluginSettingsDialog(PortfolioManager.DataFeed.Core.Plugin.Setting.ICustomPluginSettings settings);
}

public interface IObjectSettingsPageView : ICollectionView, IDispatcherHost {
	void ShowObjectSettingsDialog(PortfolioManager.ObjectSetting.IObjectSettings settings);

	void ShowPluginSettingsDialog(PortfolioManager.DataFeed.Core.Plugin.Setting.ICustomPluginSettings settings);
}

public interface ITradeExpenseFormulaView : ICollectionView, IDispatcherHost {
	void ShowNewTradeExpenseFormulaWindow(ViewContext2 context, IObjectRepository<TradeExpenseFormulaObject> formulas);

	void ShowEditTradeExpenseFormulaWindow(ViewContext2 context, IObjectCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject> formulaMap);
}

public interface ITradeGroupView2 : ICollectionView, IDispatcherHost {
	void ShowNewTradeGroupWindow(ViewContext2 context, IObjectRepository<TradeGroupObject> tradeGroups);

	void ShowEditTradeGroupWindow(ViewContext2 context, IModelObjectSource<TradeGroupObject> tradeGroupSource);
}

/// <summary>
/// ShowSaveFileDialog and ShowOpenFileDialog return false when nothing is found. The result is then left
/// to the out-parameter rules.
/// </summary>
public interface IImportErrorView : ICollectionView, IDispatcherHost {
	void ShowNewCustomGridWindow(ViewContext2 context, IObjectRepository<CustomGridObject> customGrids);

	void ShowEditCustomGridWindow(ViewContext2 context, IModelObjectSource<CustomGridObject> customGridSource);

	void ShowSetupParametersWindow(ViewContext2 context, ModelKey<CustomGridObject> customGridKey);

	void ShowErrors(PortfolioManager.Util.Errors errors);

	void ShowMessages(IEnumerable<OperationOutcome> outcomes);

	/// <summary>
	/// C# requires an implementation to assign filePath on every return, including one that returns
	/// false.
	/// </summary>
	bool ShowSaveFileDialog(string title, string fileName, out string filePath);

	bool ShowOpenFileDialog(string title, out string filePath);
}

/// <summary>
/// This derives from IDispatcherHost only, not from ICollectionView, yet declares
/// ShowNewCurrencyWindow with the same signature as ICollectionView's.
/// </summary>
public interface ICurrencyCollectionView : IDispatcherHost {
	void ShowNewCurrencyWindow(IObjectRepository<CurrencyObject> currencies);

	void ShowEditCurrencyWindow(IModelObjectSource<CurrencyObject> currencySource);
}

public interface IUserCollectionView : IDispatcherHost {
	void ShowCurrencies();

	void ShowNewUserWindow(IObjectRepository<UserObject> users);

	void ShowEditUserWindow(IModelObjectSource<UserObject> userSource);

	/// <summary>
	/// Returns a bool for one user key checked against the given LicenseInfo.
	/// </summary>
	bool IsUserLicensed(ModelKey<UserObject> userKey, LicenseInfo licenseInfo);
}
