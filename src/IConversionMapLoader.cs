using PortfolioManager.DatabaseModel;

/// <summary>
/// Collection view of conversion maps, filled from a repository, a source or a key.
/// </summary>
public interface IConversionMapLoader : ICollectionView, IDispatcherHost
{
    void InitializeFromSource(ViewContext2 context, IObjectRepository<CurrencyConversionMapObject> repository);

    void InitializeFromObjectSource(ViewContext2 context, IModelObjectSource<CurrencyConversionMapObject> source);

    void InitializeFromStream(ViewContext2 context, ModelKey<CurrencyConversionMapObject> key);
}
