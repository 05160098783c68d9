/// <summary>
/// The downloads one instrument takes part in: end-of-day quotes (quote service), ticker
/// information (trade service), realtime quotes (import service) and tick quotes (user service).
/// SubscriptionPlanner turns them on and sets their periods; the schedulers ask them what is
/// missing.
/// </summary>
public sealed class ServiceContainer
{
    private readonly DataService quoteService;
    private readonly DataService tradeService;
    private readonly DataService importService;
    private readonly DataService userService;

    public ServiceContainer()
    {
        quoteService = new DataService();
        tradeService = new DataService();
        importService = new DataService();
        userService = new DataService();
    }

    public DataService GetQuoteService()
    {
        return quoteService;
    }

    public DataService GetTradeService()
    {
        return tradeService;
    }

    public DataService GetImportService()
    {
        return importService;
    }

    public DataService GetUserService()
    {
        return userService;
    }
}
