using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using Views;

/// <summary>
/// Opens the formula and currency dialogs owned by this window, so they stay in front of it.
/// </summary>
public abstract class WindowLauncher : LoggingWindowBase, ICollectionView, IDispatcherHost
{
    public void SetFormulaList(ViewContext2 window, IObjectRepository<FormulaObject> model)
    {
        DialogHelper.ShowOwnedDialog(() => new NewFormulaWindow(window, model), this);
    }

    public void SetCurrencyList(IObjectRepository<CurrencyObject> model)
    {
        DialogHelper.ShowOwnedDialog(() => new NewCurrencyWindow(model), this);
    }

    System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close() => Close();
}
