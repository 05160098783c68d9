/// <summary>
/// Holds per-client state around a fixed market wrapper. The context and the cache are set once in
/// the constructor and never replaced. The session and the channel start at their default values
/// and can be replaced at any time through their setters.
/// </summary>
public sealed class ClientContext
{
    private readonly MarketObjectWrapper _context;

    private ServiceContainer _session;

    private TickerDataSource _channel;

    private readonly StateBag _cache;

    public ClientContext(MarketObjectWrapper context)
    {
        _context = context;

        _cache = new StateBag();
    }

    public MarketObjectWrapper GetContext()
    {
        return _context;
    }

    public ServiceContainer GetSession()
    {
        return _session;
    }

    public void SetSession(ServiceContainer session)
    {
        _session = session;
    }

    public TickerDataSource GetChannel()
    {
        return _channel;
    }

    public void SetChannel(TickerDataSource channel)
    {
        _channel = channel;
    }

    public StateBag GetCache()
    {
        return _cache;
    }
}
