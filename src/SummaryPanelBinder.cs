/*
 * Builds the summary panel's toolbar and ties it to one SummaryViewPanelModel. The constructor
 * creates the refresh click handler, adds bars and their bound controls, lays out the trade
 * summary, then watches the model. A quote-type change reloads the view, and a show-all change
 * updates the bar item states.
 */
using System.Windows;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Summary;

public sealed partial class SummaryPanelBinder : ModelPageBase
{
	private readonly ViewContext2 viewContext;
	/// <summary>
	/// Every control and watch below binds to this one model instance.
	/// </summary>
	private readonly SummaryViewPanelModel summaryModel;
	private SummaryFilterState filterState;
	/// <summary>
	/// Wraps OnRefreshItemClick and is handed to the refresh button, so it must exist before
	/// BindFilterProperties runs.
	/// </summary>
	private WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs> itemClickHandler;

	public SummaryPanelBinder(Window win, ViewContext2 context)
		: base(win, context.BackgroundTaskQueue)
	{
		this.viewContext = context;
		this.summaryModel = new SummaryViewPanelModel();
		// Must come before BindFilterProperties, which passes the handler to AddButton; otherwise
		// that call would get null.
		this.InitItemClickHandler();
		this.BindFilterProperties();
		this.BuildTradeSummaryLayout();
		this.BindSummaryProperties();
		// Runs once here so the bar items start in the state matching the model's initial ShowAll
		// value.
		this.UpdateBarItemStates();
	}

	private void InitItemClickHandler()
	{
		this.itemClickHandler = new WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs>(this.OnRefreshItemClick);
	}

	private void BindSummaryProperties()
	{
		// Any change of quote type reloads the summary straight away.
		this.GetPropertyChangedLinks().WatchShallow(this.summaryModel, x => x.TickerQuotesType,
					() => this.LoadView());

		this.GetPropertyChangedLinks().WatchShallow(this.summaryModel, x => x.ShowAll,
					this.UpdateBarItemStates);
	}

	private void BindFilterProperties()
	{
		// The three bars are added first, and each control below names its bar with the same two
		// resolved strings used here.
		this.ViewPanelState().AddBar(StringResolver.GetString(-997584098), StringResolver.GetString(-997584123), 0);
		this.ViewPanelState().AddBar(StringResolver.GetString(-997580430), StringResolver.GetString(-997520600), 0);
		this.ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);

		// The enum type supplies the combo's choices, and the lambda selects the model property it
		// writes to.
		this.ViewPanelState().AddComboBox<SummaryViewPanelModel>(
			StringResolver.GetString(-997584098),
			StringResolver.GetString(-997584824),
			StringResolver.GetString(-997584845),
			typeof(TickerQuotesType),
			this.summaryModel,
			x => x.TickerQuotesType,
			StringResolver.GetString(-997584123));

		this.ViewPanelState().AddCheckBox<SummaryViewPanelModel>(
			StringResolver.GetString(-997580430),
			StringResolver.GetString(-997584577),
			StringResolver.GetString(-997584594),
			this.summaryModel,
			x => x.ShowAll,
			StringResolver.GetString(-997520600));

		this.ViewPanelState().AddComboBox<SummaryViewPanelModel>(
			StringResolver.GetString(-997580430),
			StringResolver.GetString(-997585569),
			StringResolver.GetString(-997573811),
			typeof(TradeFilterModeType),
			this.summaryModel,
			x => x.TradeFilterModeType,
			StringResolver.GetString(-997520600));

		this.ViewPanelState().AddDateEdit<SummaryViewPanelModel>(
			StringResolver.GetString(-997580430),
			StringResolver.GetString(-997585630),
			StringResolver.GetString(-997585642),
			StringResolver.GetString(-997470788),
			this.summaryModel,
			x => x.BeginDateTime,
			StringResolver.GetString(-997520600));

		this.ViewPanelState().AddDateEdit<SummaryViewPanelModel>(
			StringResolver.GetString(-997580430),
			StringResolver.GetString(-997585662),
			StringResolver.GetString(-997585420),
			StringResolver.GetString(-997470788),
			this.summaryModel,
			x => x.EndDateTime,
			StringResolver.GetString(-997520600));

		this.ViewPanelState().AddButton(
			StringResolver.GetString(-997585749),
			StringResolver.GetString(-997585536),
			StringResolver.GetString(-997576280),
			StringResolver.GetString(-997585766),
			StringResolver.GetString(-997584281),
			this.itemClickHandler);
	}
}
