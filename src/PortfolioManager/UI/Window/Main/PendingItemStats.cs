using System;
using System.Linq.Expressions;
using PortfolioManager.Util.Binding;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.UI.Window.Main
{
    /// <summary>
    /// Main-window total of pending records across five lists. It is re-raised whenever any of
    /// their counts changes.
    /// </summary>
    public class PendingItemStats : SimpleBindableObject
    {
        private readonly LazyDataContext _session;

        public PendingItemStats(LazyDataContext session)
        {
            _session = session;

            // One watch per list, because a change to any single count alters the total.
            GetPropertyChangedLinks().WatchShallow(_session.GetSecurityDirectory().GetMarginTrades(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetContactManager().GetSecondaryTrades(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetNoteManager().GetRelatedExpenses(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetReminderManager().GetInactiveIncomes(), list => list.Count, () => Count);
            GetPropertyChangedLinks().WatchShallow(_session.GetBudgetManager().GetInactiveIncomes(), list => list.Count, () => Count);
        }

        public int Count
        {
            get
            {
                // Each list is read again on every get, so the total always reflects the current
                // counts rather than a stored sum.
                return _session.GetContactManager().GetSecondaryTrades().Count + _session.GetSecurityDirectory().GetMarginTrades().Count +
                       _session.GetNoteManager().GetRelatedExpenses().Count + _session.GetReminderManager().GetInactiveIncomes().Count +
                       _session.GetBudgetManager().GetInactiveIncomes().Count;
            }
        }
    }
}
