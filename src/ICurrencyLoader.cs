using PortfolioManager.DatabaseModel;

/// <summary>
/// Fills a repository with currency objects.
/// </summary>
public interface ICurrencyLoader : IDispatcherHost
{
    void ShowNewCurrencyWindow(IObjectRepository<CurrencyObject> currencies);
}
