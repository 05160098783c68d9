/*
 * Contracts that windows declare beside their view model's contract (see the implementing lists of
 * the windows); nothing calls members through them beyond those of the interfaces they extend.
 */

using PortfolioManager.UI.Window.Trade.Entry.Common;

public interface IViewLifecycle2 : IDispatcherHost {
}

public interface GridSettings : IParameterEditor, ICollectionView, IDispatcherHost {
}

public interface IViewComponent : IEditableEntity, ICollectionView, IDispatcherHost {
}

public interface IDividendView : IIncomeWizardContext {
}

public interface IForexTradeWindow : IMarginTradeWindow, ICloseTradeWindow, ITradeWindow {
}

public interface IShareMarginTradeWindow : IMarginTradeWindow, ICloseTradeWindow, ITradeWindow {
}

public interface ICloseFuturesTradeWindow : IMarginTradeWindow, ICloseTradeWindow, ITradeWindow {
}

public interface INewCustomGrid : IGridColumnView, ICollectionView, IDispatcherHost {
}

/// <summary>
/// A control that shows one trade (its TradeBase property, of the business or the import model).
/// </summary>
public interface ITradeBaseHolder : System.ComponentModel.INotifyPropertyChanged {
}
