/*
 * One shared SimpleInjector container behind static methods: services are registered as
 * singletons, then resolved by service type.
 */
using SimpleInjector;

internal sealed class ServiceLocator
{
    private static readonly Container Container;

    static ServiceLocator()
    {
        Container = new Container();
    }

    public static void RegisterService<TService, TImplementation>()
        where TService : class
        where TImplementation : class, TService
    {
        // SimpleInjector locks the container on first resolve, so every registration must come
        // before it.
        Container.RegisterSingleton<TService, TImplementation>();
    }

    public static TService ResolveService<TService>() where TService : class
    {
        return (TService)Container.GetInstance(typeof(TService));
    }
}
