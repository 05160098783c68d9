using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using Views;

/// <summary>
/// Opens the formula and currency dialogs owned by this window, so they stay in front of it.
/// </summary>
public abstract class WindowLauncher : LoggingWindowBase, ICollectionView, IDispatcherHost
{
    public void ShowNewFormulaWindow(ViewContext2 context, IObjectRepository<FormulaObject> formulas)
    {
        DialogHelper.ShowOwnedDialog(() => new NewFormulaWindow(context, formulas), this);
    }

    public void ShowNewCurrencyWindow(IObjectRepository<CurrencyObject> currencies)
    {
        DialogHelper.ShowOwnedDialog(() => new NewCurrencyWindow(currencies), this);
    }

    System.Windows.Threading.Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

    void IDispatcherHost.Close() => Close();
}
