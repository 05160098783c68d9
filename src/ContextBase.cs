/// <summary>
/// Base of the parts of the data feed engine: GetHost gives the engine hosting them, GetLogWriter
/// the log they write to.
/// </summary>
public abstract class ContextBase
{
    private readonly IDataFeedHost host;
    private readonly FileLabelFormatter log;

    protected ContextBase(IDataFeedHost host)
    {
        this.host = host;
        log = new FileLabelFormatter();
    }

    protected IDataFeedHost GetHost()
    {
        return host;
    }

    protected FileLabelFormatter GetLogWriter()
    {
        return log;
    }
}
