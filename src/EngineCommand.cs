/*
 * Builds requests for the data feed engine: each static factory sets a kind, a scope and, for
 * targeted requests, an id, through private setters, so callers can only read the values back.
 * Requests over everything use RequestScope.All and leave the id at its default of zero. Ticker
 * and trade requests carry the object's Oid, and data feed pool requests carry the group key's
 * Key. The receiver needs the kind and the scope together to tell what the id refers to.
 */
using PortfolioManager.DatabaseModel;

public sealed class EngineCommand
{
    private DataFeedUpdateKind _requestType;

    private RequestScope _requestScope;

    /// <summary>
    /// Stays zero for RequestScope.All requests; otherwise it holds a ticker Oid, an open or close
    /// trade Oid, or a data feed group key, depending on the scope.
    /// </summary>
    private long _requestId;

    public DataFeedUpdateKind GetRequestType()
    {
        return _requestType;
    }

    private void SetRequestType(DataFeedUpdateKind value)
    {
        _requestType = value;
    }

    public RequestScope GetRequestScope()
    {
        return _requestScope;
    }

    private void SetRequestScope(RequestScope value)
    {
        _requestScope = value;
    }

    public long GetRequestId()
    {
        return _requestId;
    }

    private void SetRequestId(long value)
    {
        _requestId = value;
    }

    /// <summary>
    /// The data feed, ticker and data requirement bulk factories differ only in kind; all three use
    /// RequestScope.All and leave the id unset.
    /// </summary>
    public static EngineCommand CreateDataFeedsUpdate()
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.UpdateDataFeeds);
        command.SetRequestScope(RequestScope.All);
        return command;
    }

    public static EngineCommand CreateTickerUpdate(TickerBaseObject tickerBaseObject)
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.UpdateTicker);
        command.SetRequestScope(RequestScope.Ticker);
        // A null ticker throws NullReferenceException here, after the command has been partly
        // built.
        command.SetRequestId(tickerBaseObject.Oid);
        return command;
    }

    public static EngineCommand CreateTickersUpdate()
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.UpdateTickers);
        command.SetRequestScope(RequestScope.All);
        return command;
    }

    /// <summary>
    /// Both overloads use the same request kind and differ only in scope, which is what tells the
    /// receiver whether the id is an open trade or a close trade Oid.
    /// </summary>
    public static EngineCommand CreateDataRequirementUpdate(OpenTradeBaseObject openTrade)
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.UpdateDataRequirement);
        command.SetRequestScope(RequestScope.OpenTrade);
        command.SetRequestId(openTrade.Oid);
        return command;
    }

    public static EngineCommand CreateDataRequirementUpdate(CloseTradeBaseObject closeTrade)
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.UpdateDataRequirement);
        command.SetRequestScope(RequestScope.CloseTrade);
        command.SetRequestId(closeTrade.Oid);
        return command;
    }

    public static EngineCommand CreateDataRequirementsUpdate()
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.UpdateDataRequirements);
        command.SetRequestScope(RequestScope.All);
        return command;
    }

    /// <summary>
    /// The pool update, run and enable factories share the DataFeedInstancePool scope and the
    /// key-as-id form, so only the kind tells them apart.
    /// </summary>
    public static EngineCommand CreateFeedInstancePoolUpdate(DataFeedGroupKey dataFeedGroupKey)
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.UpdateDataFeedInstancePool);
        command.SetRequestScope(RequestScope.DataFeedInstancePool);
        command.SetRequestId(dataFeedGroupKey.Key);
        return command;
    }

    public static EngineCommand CreateRunDataFeedUpdate(DataFeedGroupKey dataFeedGroupKey)
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.RunDataFeed);
        command.SetRequestScope(RequestScope.DataFeedInstancePool);
        command.SetRequestId(dataFeedGroupKey.Key);
        return command;
    }

    public static EngineCommand CreateEnableDataFeedUpdate(DataFeedGroupKey dataFeedGroupKey)
    {
        var command = new EngineCommand();
        command.SetRequestType(DataFeedUpdateKind.EnableDataFeed);
        command.SetRequestScope(RequestScope.DataFeedInstancePool);
        command.SetRequestId(dataFeedGroupKey.Key);
        return command;
    }
}
