/*
 * Decides whether an open or closing trade falls outside the filters exposed by an ITradeFilter.
 * IsOpenTradeExcluded walks every filter and stops at the first rejection, while
 * IsCloseTradeOutOfRange and IsTickerDifferent look only at the date range filter and the first
 * ticker filter. Watch list members are read through the unit of work the first time a watch list
 * filter is met and cached in filterWatchListMembers, so later calls on the same instance reuse
 * that snapshot.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

/// <summary>
/// Evaluates an open or closed trade against the active filters; a true result from
/// IsOpenTradeExcluded means some filter rejects the trade, false means every filter let it through.
/// </summary>
public sealed class TradeFilterEvaluator
{
    private readonly DevExpress.Xpo.UnitOfWork unitOfWork;
    private readonly ITradeFilter tradeFilter;
    /// <summary>
    /// Maps a watch list key to its (ticker symbol, market key) pairs; only the watch list branch
    /// of IsOpenTradeExcluded writes it and nothing here clears it.
    /// </summary>
    private readonly PropertyDependencyTree<ModelKey<WatchListObject>, Tuple<string, ModelKey<MarketObject>>> filterWatchListMembers;

    public TradeFilterEvaluator(DevExpress.Xpo.UnitOfWork _unitOfWork, ITradeFilter _tradeFilter)
    {
        unitOfWork = _unitOfWork;
        tradeFilter = _tradeFilter;
        filterWatchListMembers = new PropertyDependencyTree<ModelKey<WatchListObject>, Tuple<string, ModelKey<MarketObject>>>();
    }

    public TradeFilterModeType GetFilterMode()
    {
        return tradeFilter.TradeFilterMode();
    }

    public bool IsOpenTradeExcluded(OpenTradeBaseObject transactionObject)
    {
        // Filters are checked in the order AllFilters yields them; a passing filter moves on with
        // continue, the first failing one returns true at once, and a trade with no filters
        // reaches the final false.
        foreach (var tradeManagementFilterObject in tradeFilter.AllFilters())
        {
            switch (tradeManagementFilterObject.GetKind())
            {
                case SourceDescriptor.SourceKind.DataRange:
                    // A date range that IsOrdered(true) rejects is skipped, so it excludes
                    // nothing.
                    if (!tradeManagementFilterObject.GetDataRange().IsOrdered(true))
                    {
                        continue;
                    }

                    switch (this.GetFilterMode())
                    {
                        case TradeFilterModeType.CurrentlyOpen:
                            // CurrentlyOpen keeps the trade only when it opened no later than
                            // EndDate (or EndDate is null) and it is either not sold or has at
                            // least one close after EndDate.
                            var transactionDateTime = transactionObject.TransactionDateTime;
                            DateTime? minimumFilterDateTime = tradeManagementFilterObject.GetDataRange().EndDate;
                            var minimumFilterDateTimeCondition = minimumFilterDateTime != null && transactionDateTime > minimumFilterDateTime;
                            var openTradeSoldCondition = transactionObject.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.Sold;
                            // True when any close across all quantity lots is dated after EndDate;
                            // a null EndDate makes every close yield false.
                            var closedAfterLimit = transactionObject.OpenTradeQuantityObjects.SelectMany(openTradeQuantityObject => openTradeQuantityObject.CloseTradeQuantityObjects).Any(closeTradeQuantityObject =>
                            {
                                var closeTradeTransactionDateTime = closeTradeQuantityObject.CloseTradeBaseObject.TransactionDateTime;
                                DateTime? rangeUpperLimit = tradeManagementFilterObject.GetDataRange().EndDate;

                                if (rangeUpperLimit == null)
                                {
                                    return false;
                                }

                                return closeTradeTransactionDateTime > rangeUpperLimit;
                            });

                            // Example with EndDate at day 10: a trade opened on day 5 and sold
                            // with a close on day 12 stays; with every close on day 8 it is
                            // excluded; one opened on day 11 is excluded whatever its closes.
                            if (!minimumFilterDateTimeCondition && (!openTradeSoldCondition || closedAfterLimit))
                            {
                                continue;
                            }

                            return true;
                        case TradeFilterModeType.InitialOpen:
                            // InitialOpen looks only at the opening date; sells play no part.
                            if (tradeManagementFilterObject.GetDataRange().IsWithinRange(transactionObject.TransactionDateTime))
                            {
                                continue;
                            }

                            return true;
                        case TradeFilterModeType.All:
                            // All repeats the CurrentlyOpen opening test against EndDate, but its
                            // close test compares closes with StartDate.
                            transactionDateTime = transactionObject.TransactionDateTime;
                            minimumFilterDateTime = tradeManagementFilterObject.GetDataRange().EndDate;
                            minimumFilterDateTimeCondition = minimumFilterDateTime != null && transactionDateTime > minimumFilterDateTime;
                            openTradeSoldCondition = transactionObject.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.Sold;
                            closedAfterLimit = transactionObject.OpenTradeQuantityObjects.SelectMany(openTradeQuantityObject => openTradeQuantityObject.CloseTradeQuantityObjects).Any(closeTradeQuantityObject =>
                            {
                                var closeTradeTransactionDateTime = closeTradeQuantityObject.CloseTradeBaseObject.TransactionDateTime;
                                // Example with StartDate day 1 and EndDate day 10: a trade opened
                                // on day 5 and fully closed on day 8 stays here, while
                                // CurrentlyOpen excludes it.
                                DateTime? rangeUpperLimit = tradeManagementFilterObject.GetDataRange().StartDate;

                                if (rangeUpperLimit == null)
                                {
                                    return false;
                                }

                                return closeTradeTransactionDateTime > rangeUpperLimit;
                            });

                            if (!minimumFilterDateTimeCondition && (!openTradeSoldCondition || closedAfterLimit))
                            {
                                continue;
                            }

                            return true;
                        default:
                            // Any other mode leaves the date range filter without effect.
                            continue;
                    }
                case SourceDescriptor.SourceKind.Instrument:
                    // Instrument and Position filters need exact equality with the trade's own
                    // value; any difference excludes the trade.
                    if (tradeManagementFilterObject.InstrumentType == transactionObject.InstrumentType)
                    {
                        continue;
                    }

                    return true;
                case SourceDescriptor.SourceKind.Position:
                    if (transactionObject.PositionType == tradeManagementFilterObject.PositionType)
                    {
                        continue;
                    }

                    return true;
                case SourceDescriptor.SourceKind.Ticker:
                    // A ticker filter holds a single ticker key, compared with the trade's ticker
                    // key.
                    if (transactionObject.TickerBaseObject.TypeSafeTickerBaseObjectID == tradeManagementFilterObject.Tickers)
                    {
                        continue;
                    }

                    return true;
                case SourceDescriptor.SourceKind.TradeGroup:
                    // Kept when at least one of the trade's groups carries the filter's group key;
                    // a trade in no group is excluded.
                    if (transactionObject.TradeGroupObjects.Any(groupObject => groupObject.TypeSafeTradeGroupObjectID == tradeManagementFilterObject.TradeGroups))
                    {
                        continue;
                    }

                    return true;
                case SourceDescriptor.SourceKind.TradeGroupUnion:
                    // The same test one level up: any union reached through any of the trade's
                    // groups must match, so no groups or no unions means exclusion.
                    if (transactionObject.TradeGroupObjects.SelectMany(groupObject => groupObject.TradeGroupUnionObjects).Any(unionObject => unionObject.TypeSafeTradeGroupUnionObjectID == tradeManagementFilterObject.TradeGroupUnions))
                    {
                        continue;
                    }

                    return true;
                case SourceDescriptor.SourceKind.WatchList:
                    {
                        var tickerBaseObject = transactionObject.TickerBaseObject;

                        // On a cache miss the list is loaded and stored, and this call already
                        // tests against the loaded members; an empty list stores no key but still
                        // has no members, so it keeps no trade.
                        if (!filterWatchListMembers.TryGetValue(tradeManagementFilterObject.WatchLists, out var watchListMembers))
                        {
                            if (LazyDataContext.TryGetObject<WatchListObject>(unitOfWork, tradeManagementFilterObject.WatchLists, out var watchListObject))
                            {
                                // Prefetches each symbol's MarketObject, which the Select below
                                // reads for every member.
                                UnitOfWorkExtensions.PreFetchWithPaths<SymbolObject>(unitOfWork, watchListObject.SymbolObjects, new Expression<Func<SymbolObject, object>>[] { dbObject => dbObject.MarketObject });
                                var members = watchListObject.SymbolObjects.Select(symbolObject => Tuple.Create(symbolObject.TickerSymbol, symbolObject.MarketObject.TypeSafeMarketObjectID)).ToList();
                                filterWatchListMembers.AddRange(tradeManagementFilterObject.WatchLists, members);
                                watchListMembers = members;
                            }
                        }

                        // Still null when nothing was cached and the watch list could not be
                        // loaded; the filter is then skipped instead of excluding the trade.
                        if (watchListMembers == null)
                        {
                            continue;
                        }

                        // Tuple equality is by value, so both the symbol string (ordinal,
                        // case-sensitive) and the market key must match a stored pair.
                        var transactionSymbolParameter = Tuple.Create(tickerBaseObject.Symbol, tickerBaseObject.MarketObject.TypeSafeMarketObjectID);

                        if (watchListMembers.Contains(transactionSymbolParameter))
                        {
                            continue;
                        }

                        return true;
                    }
                case SourceDescriptor.SourceKind.TradeStatus:
                    // TradeStatus filters are not judged here; break leaves the switch and the
                    // loop goes on to the next filter.
                    break;
                default:
                    // Any kind not handled above throws instead of being passed silently.
                    throw new InvalidEnumException(tradeManagementFilterObject.GetKind(), $"{tradeManagementFilterObject.GetKind()} was not found.");
            }
        }

        return false;
    }

    /// <summary>
    /// Uses only the single DataRangeFilter and ignores the filter mode; a missing or unordered
    /// range gives false, otherwise true exactly when IsWithinRange rejects the close date.
    /// </summary>
    public bool IsCloseTradeOutOfRange(CloseTradeBaseObject transactionObject)
    {
        if (tradeFilter.DataRangeFilter() != null &&
            tradeFilter.DataRangeFilter().GetDataRange().IsOrdered(true))
        {
            if (!tradeFilter.DataRangeFilter().GetDataRange().IsWithinRange(transactionObject.TransactionDateTime))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Looks only at the first ticker filter in FilterMap; no ticker entry or an empty list gives
    /// false, otherwise true when the close trade's ticker key differs.
    /// </summary>
    public bool IsTickerDifferent(CloseTradeBaseObject transactionObject)
    {
        if (tradeFilter.FilterMap().TryGetValue(SourceDescriptor.SourceKind.Ticker, out var tradeManagementFilterObjects) &&
            tradeManagementFilterObjects.Any())
        {
            var tickerFilterClass = tradeManagementFilterObjects.First();

            if (transactionObject.TickerBaseObject.TypeSafeTickerBaseObjectID != tickerFilterClass.Tickers)
            {
                return true;
            }
        }

        return false;
    }
}
