/*
 * Event-driven feed plugin base: subclasses supply Initialize, and the type reports historical
 * data.
 */
using PortfolioManager.DataFeed.Core.Plugin;

public abstract class HistoricalFeedBase : EventDrivenFeedPlugin
{
    public abstract void Initialize();

    public static DataFeedDataType DataFeedDataType => DataFeedDataType.Historical;
}
