using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Wraps a data feed entry and exposes a display label built once at construction.
/// </summary>
public sealed class FeedLabel : ChartEngine {
    private readonly string label;

    public FeedLabel(DataFeedObject entry) {
        // The label is formatted from a resolved format string and the entry's Oid, so later
        // changes to the entry do not change it.
        label = String.Format(StringResolver.GetString(-997516765), entry.Oid);
    }

    public string GetFeedLabel() {
        return label;
    }
}
