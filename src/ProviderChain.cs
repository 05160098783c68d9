using PortfolioManager;

internal sealed class ProviderChain
{
    private readonly SettingsStoreBase descriptor;
    private readonly ProviderChain parent;

    public ProviderChain(SettingsStoreBase descriptor, ProviderChain parent)
    {
        this.descriptor = descriptor;
        this.parent = parent;
    }

    public SettingsStoreBase GetItem() => descriptor;

    public ProviderChain GetNext() => parent;

    /// <summary>
    /// Walks from this link towards the root and uses the first store that has the property. If no
    /// store has it, or the chain is null, the request falls back to the default kind.
    /// </summary>
    public static CachedItemRequest ResolveType(ProviderChain chain, string propertyName, bool loadForUpdating)
    {
        if (chain == null)
            return new CachedItemRequest(Defaults2.DefaultKind, propertyName, loadForUpdating);
        if (chain.GetItem().ContainsKey(propertyName))
            return new CachedItemRequest((FormulaValue)(ScriptObject)chain.GetItem(), propertyName, loadForUpdating);
        if (chain.GetNext() == null)
            return new CachedItemRequest(Defaults2.DefaultKind, propertyName, loadForUpdating);
        return ResolveType(chain.GetNext(), propertyName, loadForUpdating);
    }

    public static ProviderChain CreateRoot(FormulaEngine resolver, ProviderChain parent) => new ProviderChain(new SettingsStore(resolver), parent);

    public static ProviderChain CreateWrapped(FormulaEngine resolver, ScriptObject session, ProviderChain parent, bool loadForUpdating) => new ProviderChain(new SettingsAdapter(resolver, session, loadForUpdating), parent);
}
