using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;

public sealed class BarItemClickController : TradeListPage
{
	private readonly WeakEventHandler<ItemClickEventArgs> _itemClickHandler;

	public BarItemClickController(Window window, ViewContext2 context) : base(window, context)
	{
		// Clicking the toolbar button reloads the list through LoadView.
		_itemClickHandler = new WeakEventHandler<ItemClickEventArgs>(new EventHandler<ItemClickEventArgs>((sender, e) => LoadView()));
		InitializeBar();
	}

	private void InitializeBar()
	{
		ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);
		// The button gets the same first and fourth keys that were passed to AddBar, so the bar is
		// added before it.
		ViewPanelState().AddButton(
			StringResolver.GetString(-997585749),
			StringResolver.GetString(-997585536),
			StringResolver.GetString(-997576280),
			StringResolver.GetString(-997585766),
			StringResolver.GetString(-997584281),
			_itemClickHandler);
	}

	protected override OptionalValue<IEnumerable<object>> CreateDataSource()
	{
		// Items are concatenated in this order: securities, contacts, notes, budget items, then
		// reminders.
		LazyDataContext dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		List<object> items = new List<object>();
		items.AddRange(dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetCloseTradesRepository().GetCloseTrades().DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetTradeExpenseSessions().TradeExpensesSession.DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetDividendQueryFactory().GetIncomes().DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetTrustDistributionListFactory().GetIncomes().DatabaseModelObjectCollection);
		OptionalValue<IEnumerable<object>> result = items;
		return result;
	}

	protected override void SetViewState(OptionalValue<IEnumerable<object>> items)
	{
		// The base call runs even when no value was produced. Item views are added only when one
		// is present.
		base.SetViewState(items);
		if (!items.HasValue())
		{
			return;
		}
		foreach (object item in items.Value)
		{
			AddItemView(item);
		}
	}
}
