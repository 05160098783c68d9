/*
 * Counts the items still pending across five session lists: margin trades, pending close trades,
 * related expenses, and two lists of inactive incomes. Each list's Count is watched, so a change
 * in any one of them raises a change of Count. Count itself sums the lists again on every read.
 */
using System;
using System.Linq.Expressions;
using PortfolioManager.Util.Binding;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.UI.Window.Main
{
    public class PendingItemStats : SimpleBindableObject
    {
        private readonly LazyDataContext _session;

        public PendingItemStats(LazyDataContext session)
        {
            _session = session;

            // The lists are fetched here only to attach the watches; Count fetches them again from
            // the session each time it is read.
            GetPropertyChangedLinks().WatchShallow(_session.GetOpenTradeQueryBuilder().GetMarginTrades(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetCloseTradesRepository().GetPendingCloseTrades(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetTradeExpenseSessions().GetRelatedExpenses(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetTrustDistributionListFactory().GetInactiveIncomes(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetDividendQueryFactory().GetInactiveIncomes(), list => list.Count, () => Count);
        }

        public int Count
        {
            get
            {
                // For example, 2 pending close trades, 1 margin trade, 0 expenses, and 3 and 1
                // inactive incomes give a total of 7.
                return _session.GetCloseTradesRepository().GetPendingCloseTrades().Count + _session.GetOpenTradeQueryBuilder().GetMarginTrades().Count +
                       _session.GetTradeExpenseSessions().GetRelatedExpenses().Count + _session.GetTrustDistributionListFactory().GetInactiveIncomes().Count +
                       _session.GetDividendQueryFactory().GetInactiveIncomes().Count;
            }
        }
    }
}
