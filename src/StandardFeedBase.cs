/*
 * Data feed base that reports its execution mode as standard.
 */
using PortfolioManager.DataFeed.Core.Plugin;

public abstract class StandardFeedBase : DataFeedBase
{
    public static ExecutionMode DataFeedPluginType => ExecutionMode.Standard;
}
