using PortfolioManager.DatabaseModel;

/// <summary>
/// Collection view of conversion maps: opens the new, edit and setup-parameters windows.
/// </summary>
public interface IConversionMapLoader : ICollectionView, IDispatcherHost
{
    void ShowNewCurrencyConversionMapWindow(ViewContext2 context, IObjectRepository<CurrencyConversionMapObject> repository);

    void ShowEditCurrencyConversionMapWindow(ViewContext2 context, IModelObjectSource<CurrencyConversionMapObject> source);

    void ShowSetupParametersWindow(ViewContext2 context, ModelKey<CurrencyConversionMapObject> key);
}
