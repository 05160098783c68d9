/*
 * Base for view models tied to one user. It passes the host to ContextBase and keeps the user's
 * key and a Dispatcher, both set at construction and exposed through getters.
 */
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

public abstract class UserViewModelBase : ContextBase
{
    private readonly ModelKey<UserObject> userKey;
    private readonly Dispatcher dispatcher;

    protected UserViewModelBase(IDataFeedHost host, ModelKey<UserObject> userKey, Dispatcher dispatcher)
        : base(host)
    {
        this.userKey = userKey;
        this.dispatcher = dispatcher;
    }

    protected ModelKey<UserObject> GetUserKey()
    {
        return userKey;
    }

    public Dispatcher GetDispatcher()
    {
        return dispatcher;
    }
}
