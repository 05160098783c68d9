using PortfolioManager.DatabaseModel;

/// <summary>
/// Opens the new-currency window over a repository of currency objects.
/// </summary>
public interface ICurrencyLoader : IDispatcherHost
{
    void ShowNewCurrencyWindow(IObjectRepository<CurrencyObject> currencies);
}
