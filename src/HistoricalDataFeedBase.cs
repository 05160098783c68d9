/*
 * Base for historical feeds; its static DataFeedDataType always reports Historical.
 */
using PortfolioManager.DataFeed.Core.Plugin;

#pragma warning disable CS1591

public abstract class HistoricalDataFeedBase : StandardFeedBase
{
    public static DataFeedDataType DataFeedDataType => DataFeedDataType.Historical;
}

#pragma warning restore CS1591
