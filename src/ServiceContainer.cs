/// <summary>
/// The downloads one instrument takes part in: end-of-day quotes, ticker
/// information, realtime quotes and tick quotes, one service each.
/// SubscriptionPlanner turns them on and sets their periods; the schedulers ask them what is
/// missing.
/// </summary>
public sealed class ServiceContainer
{
    private readonly DataService endOfDayService;
    private readonly DataService tickerInfoService;
    private readonly DataService realtimeService;
    private readonly DataService tickService;

    public ServiceContainer()
    {
        endOfDayService = new DataService();
        tickerInfoService = new DataService();
        realtimeService = new DataService();
        tickService = new DataService();
    }

    public DataService GetEndOfDayService()
    {
        return endOfDayService;
    }

    public DataService GetTickerInfoService()
    {
        return tickerInfoService;
    }

    public DataService GetRealtimeService()
    {
        return realtimeService;
    }

    public DataService GetTickService()
    {
        return tickService;
    }
}
