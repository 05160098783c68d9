/*
 * Interfaces through which trade, income and currency conversion windows expose their data objects
 * and wizard models. Several expose a This property typed Views.SessionWindowBase.
 */
using PortfolioManager.DatabaseModel;

public interface IIncomeWizardContext {
	Views.SessionWindowBase This {
		get;
	}

	PortfolioManager.UI.Window.Income.Common.IncomeWindowPageOneModel IncomeWindowPageOneModel {
		get;
	}

	PortfolioManager.UI.Window.Income.Common.IncomeWindowPageTwoModel IncomeWindowPageTwoModel {
		get;
	}

	IncomeBaseObject IncomeBaseObject {
		get;
	}

	AvalonWizard.WizardPage FirstWizardPage {
		get;
	}
}

public interface ITrustDistributionView : IIncomeWizardContext {
	TrustDistributionObject TrustDistributionObject {
		get;
	}
}

/// <summary>
/// Bindings see changes to these properties only when the implementer raises PropertyChanged.
/// </summary>
public interface ICurrencyConversionView2 : System.ComponentModel.INotifyPropertyChanged {
	Views.SessionWindowBase This {
		get;
	}

	OpenShareTradeObject OpenShareTradeObject {
		get;
	}

	bool IsCurrencyConversionRateEnabled {
		get;
		set;
	}
}

/// <summary>
/// Adds HasBeenSplit; listing INotifyPropertyChanged again adds nothing beyond what
/// ICurrencyConversionView2 already brings.
/// </summary>
public interface ISplittable : ICurrencyConversionView2, System.ComponentModel.INotifyPropertyChanged {
	bool HasBeenSplit {
		get;
	}
}

/// <summary>
/// Gives both the close and the open share trade objects.
/// </summary>
public interface ITradeEntryView : PortfolioManager.UI.Window.Trade.Entry.Common.ICloseTradeWindow, PortfolioManager.UI.Window.Trade.Entry.Common.ITradeWindow, System.ComponentModel.INotifyPropertyChanged {
	CloseShareTradeObject CloseShareTradeObject {
		get;
	}

	OpenShareTradeObject OpenShareTradeObject {
		get;
	}
}

public interface ITradeExpenseView : System.ComponentModel.INotifyPropertyChanged {
	PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeExpense TradeExpense {
		get;
	}
}

/// <summary>
/// The window a trade expense formula is edited in.
/// </summary>
public interface IViewLifecycle : ICollectionView, IDispatcherHost {
}
