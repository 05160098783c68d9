/*
 * Links settings stores into a chain from the innermost scope outward, and resolves a property
 * name to the first store along the chain that contains it.
 */
using PortfolioManager;

internal sealed class ProviderChain
{
    private readonly SettingsStoreBase store;
    private readonly ProviderChain parent;

    public ProviderChain(SettingsStoreBase store, ProviderChain parent)
    {
        this.store = store;
        this.parent = parent;
    }

    public SettingsStoreBase GetItem() => store;

    public ProviderChain GetNext() => parent;

    /// <summary>
    /// Walks outward by recursion. For stores A then B where only B has the name, the request is
    /// bound to B. An empty chain, or reaching the end with no match, gives a request bound to
    /// Defaults2.Undefined.
    /// </summary>
    public static CachedItemRequest ResolveReference(ProviderChain chain, string propertyName, bool strict)
    {
        if (chain == null)
            return new CachedItemRequest(Defaults2.Undefined, propertyName, strict);
        if (chain.GetItem().ContainsKey(propertyName))
            return new CachedItemRequest(chain.GetItem(), propertyName, strict);
        if (chain.GetNext() == null)
            return new CachedItemRequest(Defaults2.Undefined, propertyName, strict);
        return ResolveReference(chain.GetNext(), propertyName, strict);
    }

    /// <summary>
    /// CreateRoot puts a new empty SettingsStore in front of parent; CreateWrapped puts an adapter
    /// around a script object.
    /// </summary>
    public static ProviderChain CreateRoot(FormulaEngine engine, ProviderChain parent) => new ProviderChain(new SettingsStore(engine), parent);

    public static ProviderChain CreateWrapped(FormulaEngine engine, ScriptObject scriptObject, ProviderChain parent, bool provideRootObject) => new ProviderChain(new SettingsAdapter(engine, scriptObject, provideRootObject), parent);
}
