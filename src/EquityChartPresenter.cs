/*
 * Builds a single equity series for a line chart. The constructor creates a panel model preset to
 * the user's currency and the All filter mode, and binds ribbon controls to it. It sets the date
 * range from the line chart model's ticker quotes type and resets it whenever that type changes.
 * On load, CreateDataSource checks the snapshot's range and currency and builds a business model
 * context with trade filters. It then gathers the matching trades and accumulates their profit and
 * loss into chart points. Each way of ending without data logs a message and returns an empty
 * result.
 */
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Chart.Line;
using PortfolioManager.UI.Window.SelectTradeFilter;
using PortfolioManager.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using Views;

/// <summary>
/// Presenter for the equity line chart. Ribbon edits go into m_EquityChartViewPanelModel. The chart
/// is built from snapshots taken in SetLoadingState, not from the live models.
/// </summary>
public sealed class EquityChartPresenter : ChartPanelBase {
	/// <summary>
	/// InitCommands must run before InitRibbon, because InitRibbon hands the two command fields to
	/// its buttons and they would still be null otherwise.
	/// </summary>
	public EquityChartPresenter( Window owner, ViewContext2 context ) : base( owner, context ) {
		m_EquityChartViewPanelModel = new EquityChartViewPanelModel() {
			BaseCurrencyObject = GetSession().UserObject.CurrencyObject,
			TradeFilterModeType = TradeFilterModeType.All
		};
		m_TradeFilterModel = new TradesFilterModel();

		InitCommands();

		InitRibbon();

		LinkTickerQuotesTypeToDateRange();

		// The watch set up on the previous line fires only on later changes, so this call gives
		// the panel model its first date range.
		UpdateDateTimeToTickerQuotesTypeSettings();
	}

	/// <summary>
	/// The primary key uses the same string id that CreateDataSource gives the balance series as
	/// its label.
	/// </summary>
	public static string ChartKeyPrimary = StringResolver.GetString( -997585888 );
	public static string ChartKeySecondary = StringResolver.GetString( -997585889 );

	private void LinkTickerQuotesTypeToDateRange() {
		var propertyChangedLinks = this.GetPropertyChangedLinks();

		LineChartViewPanelModel propertyProvider = GetLineChartModel();

		// Each change of TickerQuotesType on the line chart model reruns
		// UpdateDateTimeToTickerQuotesTypeSettings, which overwrites any dates the user typed into
		// the ribbon.
		propertyChangedLinks.WatchShallow( propertyProvider, p => p.TickerQuotesType, UpdateDateTimeToTickerQuotesTypeSettings );
	}

	private readonly EquityChartViewPanelModel m_EquityChartViewPanelModel;
	private EquityChartWorkingCopy m_WorkingCopy;
	private readonly TradesFilterModel m_TradeFilterModel;

	private TradesFilterSnapshot m_TradeFilterModelWorkingCopy;

	/// <summary>
	/// Both handlers are created in InitCommands and passed to the ribbon buttons in InitRibbon.
	/// </summary>
	private WeakEventHandler<ItemClickEventArgs> m_ChartViewPanelGoBackCommand;
	private WeakEventHandler<ItemClickEventArgs> m_ShowTradeFilterDialogCommand;

	private void InitCommands() {
		// init commanding things
		m_ChartViewPanelGoBackCommand = new WeakEventHandler<ItemClickEventArgs>( ( s, e ) => LoadView() );
		// The window factory runs on each click, so every click opens a new dialog owned by this
		// panel's window.
		m_ShowTradeFilterDialogCommand = new WeakEventHandler<ItemClickEventArgs>( ( s, e ) => DialogHelper.ShowOwnedDialog( CreateVisualizeTradesFilterWindow, GetWindow() ) );
	}

	private void InitRibbon() {
		// Each control added below names its bar by the same pair of string ids used in one of
		// these AddBar calls.
		var ribbonEntryPoints = ViewPanelState();

		// add bars
		ribbonEntryPoints.AddBar( StringResolver.GetString( -997585695 ), StringResolver.GetString( -997495207 ), 0 );
		ribbonEntryPoints.AddBar( StringResolver.GetString( -997585709 ), StringResolver.GetString( -997585722 ), 1 );
		ribbonEntryPoints.AddBar( StringResolver.GetString( -997585749 ), StringResolver.GetString( -997585766 ), 1 );

		// add property constraints
		var currencies = GetSession().GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

		// The currency combo lists the session's currencies by Name and writes the chosen one into
		// BaseCurrencyObject.
		ribbonEntryPoints.AddComboBox<CurrencyObject, EquityChartViewPanelModel>( StringResolver.GetString( -997585695 ), StringResolver.GetString( -997585784 ), StringResolver.GetString( -997585549 ), currencies, p => p.Name, m_EquityChartViewPanelModel, p => p.BaseCurrencyObject, StringResolver.GetString( -997495207 ) );
		// The choices for this combo come from the values of the TradeFilterModeType enum.
		ribbonEntryPoints.AddComboBox( StringResolver.GetString( -997585709 ), StringResolver.GetString( -997585569 ), StringResolver.GetString( -997585606 ), typeof( TradeFilterModeType ), m_EquityChartViewPanelModel, p => p.TradeFilterModeType, StringResolver.GetString( -997585722 ) );
		ribbonEntryPoints.AddDateEdit( StringResolver.GetString( -997585709 ), StringResolver.GetString( -997585630 ), StringResolver.GetString( -997585642 ), StringResolver.GetString( -997470788 ), m_EquityChartViewPanelModel, p => p.BeginDateTime, StringResolver.GetString( -997585722 ) );
		ribbonEntryPoints.AddDateEdit( StringResolver.GetString( -997585709 ), StringResolver.GetString( -997585662 ), StringResolver.GetString( -997585420 ), StringResolver.GetString( -997470788 ), m_EquityChartViewPanelModel, p => p.EndDateTime, StringResolver.GetString( -997585722 ) );

		// add buttons
		ribbonEntryPoints.AddButton( StringResolver.GetString( -997585709 ), StringResolver.GetString( -997585426 ), StringResolver.GetString( -997585460 ), StringResolver.GetString( -997585722 ), StringResolver.GetString( -997585496 ), m_ShowTradeFilterDialogCommand );
		ribbonEntryPoints.AddButton( StringResolver.GetString( -997585749 ), StringResolver.GetString( -997585536 ), StringResolver.GetString( -997584269 ), StringResolver.GetString( -997585766 ), StringResolver.GetString( -997584281 ), m_ChartViewPanelGoBackCommand );
	}

	/// <summary>
	/// In every case the end is today plus the look-ahead, cut to midnight. For example, a one-day
	/// look-ahead at 15:00 gives midnight at the start of tomorrow. Only the start depends on the
	/// quotes type. An unknown type throws and leaves the dates unchanged.
	/// </summary>
	private void UpdateDateTimeToTickerQuotesTypeSettings() {
		TimeSpan todaysSafetyDaysMargin = DateOffsets.GetLookAhead();

		switch( GetLineChartModel().TickerQuotesType ) {
			case TickerQuotesType.EndOfDay:
				m_EquityChartViewPanelModel.BeginDateTime = ( DateTime.Now - DateOffsets.GetEndOfDayLookBack() ).Date;
				m_EquityChartViewPanelModel.EndDateTime = ( DateTime.Now + todaysSafetyDaysMargin ).Date;
				break;
			case TickerQuotesType.Realtime:
				m_EquityChartViewPanelModel.BeginDateTime = ( DateTime.Now - DateOffsets.GetRealtimeLookBack() ).Date;
				m_EquityChartViewPanelModel.EndDateTime = ( DateTime.Now + todaysSafetyDaysMargin ).Date;
				break;
			case TickerQuotesType.Tick:
				m_EquityChartViewPanelModel.BeginDateTime = ( DateTime.Now - todaysSafetyDaysMargin ).Date;
				m_EquityChartViewPanelModel.EndDateTime = ( DateTime.Now + todaysSafetyDaysMargin ).Date;
				break;
			default:
				throw new InvalidEnumException( GetLineChartModel().TickerQuotesType, StringResolver.GetString( -997584332 ) );
		}
	}

	protected override void SetLoadingState() {
		base.SetLoadingState();
		// Both snapshots are taken together, so one load sees consistent panel and filter settings
		// while the user keeps editing the live models.
		m_WorkingCopy = m_EquityChartViewPanelModel.MakeWorkingCopy();
		m_TradeFilterModelWorkingCopy = m_TradeFilterModel.MakeWorkingCopy();
	}

	protected override OptionalValue<IEnumerable<SeriesData>> CreateDataSource() {
		DateTime beginDateTime = m_WorkingCopy.GetBeginDateTime();
		DateTime endDateTime = m_WorkingCopy.GetEndDateTime();

		// The comparison is strict, so equal begin and end dates fall through to the warning at
		// the end.
		if( beginDateTime < endDateTime ) {
			if( m_WorkingCopy.GetBaseCurrencyObject() != null ) {
				var currencyKey = m_WorkingCopy.GetBaseCurrencyObject().TypeSafeCurrencyObjectID;
				// The quotes type is read from the ticker quotes options when loading, not from
				// the working copy.
				TickerQuotesType tickerQuotesType = GetTickerQuotesOptions().GetTickerQuotes();
				TradeFilterModeType tradeFilterModeType = m_WorkingCopy.GetTradeFilterModeType();

				var context = new BusinessModelContext( GetHost(), settings => {
					settings.SetTickerQuotesType( tickerQuotesType );
					settings.SetIsEnabled( false );
				} );

				CurrencyObject currencyObject;

				// The currency is looked up again by its key in the new context's session. A miss
				// logs the currency's name as an error.
				if( !context.Session.TryGetObject( currencyKey, out currencyObject ) ) {
					LogMessage( MessageType.Error, StringResolver.GetString( -997584371 ) + m_WorkingCopy.GetBaseCurrencyObject().Name );
					return ResultFactory.Empty();
				}

				// One range object drives both the context's data range and the date filter below.
				ITimeValidator dateRange = new DateRange( beginDateTime, endDateTime );

				context.DataRange.ApplyDates( true, dateRange );

				context.TradeFilterList.AddFilter( SourceDescriptor.FromFilterMode( tradeFilterModeType ) );
				context.TradeFilterList.AddFilter( SourceDescriptor.FromDataRange( dateRange ) );

				// The filters chosen in the trade filter dialog are appended after the mode and
				// date filters, using the snapshot taken in SetLoadingState.
				m_TradeFilterModelWorkingCopy.ApplyFilters( context.TradeFilterList );

				var trades = new TradesList( context, currencyObject, context.TradeFilterList );

				// If no trades match, an info message is logged instead of the warning below.
				if( trades.Count > 0 ) {
					// The accumulator gets the currency from the context's business model cache
					// and the same begin and end as the filters.
					var accumulator = new ProfitLossAccumulator( context, trades, tickerQuotesType, context.BusinessModelCache.GetOrCreateCurrency( currencyObject ), beginDateTime, endDateTime );

					var balanceList = accumulator.ComputeReturnSeries();

					var balanceSeries = new SeriesData() {
						Label = StringResolver.GetString( -997585888 ), Points = balanceList
					};

					return ResultFactory.Success<IEnumerable<SeriesData>>( ChartSeriesFactory.Yield( balanceSeries ) );
				}

				LogMessage( MessageType.Info, StringResolver.GetString( -997584165 ) );
				return ResultFactory.Empty();
			}
		}

		// This is reached when begin is not before end, or when the snapshot has no base currency.
		LogMessage( MessageType.Warning, StringResolver.GetString( -997584210 ) );
		return ResultFactory.Empty();
	}

	private Window CreateVisualizeTradesFilterWindow() {
		// The user key and the live filter model are the only inputs the dialog receives.
		var userKey = GetHost().GetUserKey();

		// Edits the live filter model. Its changes take effect at the next SetLoadingState.
		return new SelectTradeFilterWindow( userKey, m_TradeFilterModel );
	}
}
