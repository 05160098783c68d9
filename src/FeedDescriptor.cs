/*
 * Abstract base holding a version and symbol fixed at construction; subclasses supply CreateBars.
 */
using PortfolioManager.TickerDataUtil.Quote;
using System;

public abstract class FeedDescriptor
{
    private readonly int _version;

    private readonly string _symbol;

    protected FeedDescriptor(int version, string symbol)
    {
        _version = version;
        _symbol = symbol;
    }

    public int Version => _version;

    public string Symbol => _symbol;

    public abstract IDescribedTicker CreateBars();
}
