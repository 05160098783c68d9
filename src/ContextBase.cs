/// <summary>
/// Base of the parts of the data feed engine: GetOptions gives the engine hosting them, GetState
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

    protected IDataFeedHost GetOptions()
    {
        return host;
    }

    protected FileLabelFormatter GetState()
    {
        return log;
    }
}
