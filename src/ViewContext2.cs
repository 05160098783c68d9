using PortfolioManager.DatabaseModel;
using PortfolioManager.Threading;
using System.Windows.Threading;

/// <summary>
/// Per-view services. The user and licence are passed in, while each context creates its own
/// data feed and task queue.
/// </summary>
public sealed class ViewContext2
{
    private readonly ModelKey<UserObject> user;
    private readonly LicenseInfo state;
    private readonly DataFeedFacade dataFeed;
    private readonly BackgroundTaskQueue backgroundTaskQueue;

    public ViewContext2(
        Dispatcher dispatcher,
        ModelKey<UserObject> user,
        LicenseInfo state)
    {
        this.user = user;
        this.state = state;
        // The data feed is bound to this view's dispatcher and user.
        this.dataFeed = new DataFeedFacade(dispatcher, user);
        this.backgroundTaskQueue = new BackgroundTaskQueue();
    }

    public ModelKey<UserObject> GetUserKey()
    {
        return this.user;
    }

    public LicenseInfo LicenseState
    {
        get { return this.state; }
    }

    public DataFeedFacade GetDataFeedEngine()
    {
        return this.dataFeed;
    }

    public BackgroundTaskQueue BackgroundTaskQueue
    {
        get { return this.backgroundTaskQueue; }
    }
}
