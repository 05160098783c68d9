using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;

public sealed class DrawdownCalculator : TradeCurrencyValuation<Preferences>
{
	/// <summary>
	/// Values the trades at each day's closing price, in the given currency.
	/// </summary>
	public DrawdownCalculator(BusinessModelContext businessModelContext, TradesList tradesList, TickerQuotesType tickerQuotesType, Currency currency, DateTime start, DateTime end)
		: base(businessModelContext, tradesList, tickerQuotesType, PriceField.Close, currency, start, end)
	{
	}

	protected override Preferences CreateContext()
	{
		return new Preferences();
	}

	/// <summary>
	/// Tracks a running peak of the summed values and returns the current drop below it as a
	/// percent. While IsEnabled is true, the first total seeds the peak and clears the flag. After
	/// that the peak only rises. With peak 200 and total 150 the result is 25. A total at or above
	/// the peak, or a zero peak, gives 0.
	/// </summary>
	protected override double CalculateAggregate(Preferences state, DateTime date, double[] values)
	{
		double total = values.Sum();
		if (state.IsEnabled())
		{
			state.SetThreshold(total);
			state.SetEnabled(false);
		}
		else if (total > state.GetThreshold())
		{
			state.SetThreshold(total);
		}
		double drawdown = state.GetThreshold() - total;
		double percent = 0d;
		if (drawdown > 0d && state.GetThreshold() != 0d)
		{
			percent = 100d * drawdown / state.GetThreshold();
		}
		return percent;
	}

	protected override Money CreateTradeRecord(TradeBase trade)
	{
		return trade.ProfitLoss;
	}
}

public sealed class BarItemClickController : TradeListPage
{
	private readonly WeakEventHandler<ItemClickEventArgs> _itemClickHandler;

	public BarItemClickController(Window window, ViewContext2 context) : base(window, context)
	{
		// Clicking the toolbar button reloads the list through Refresh.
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
		LazyDataContext dataContext = new LazyDataContext(GetContext3().GetUserProvider(), false, false);
		InstrumentFormulaCollection<object> items = new InstrumentFormulaCollection<object>();
		items.AddRange(dataContext.GetSecurityDirectory().GetAllOpenTrades().DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetContactManager().GetCloseTrades().DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetNoteManager().TradeExpensesSession.DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetBudgetManager().GetIncomes().DatabaseModelObjectCollection);
		items.AddRange(dataContext.GetReminderManager().GetIncomes().DatabaseModelObjectCollection);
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
