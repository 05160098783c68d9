/*
 * Holds the summary panel's filter settings as bindable properties: quote type, trade filter mode,
 * a date range and a show-all flag. Each setter passes its backing field and property name to
 * SetProperty from SimpleBindableObject. MakeWorkingCopy returns a new SummaryFilterState built
 * from the current model.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class SummaryViewPanelModel : SimpleBindableObject
	{
		private TickerQuotesType tickerQuotesType;
		private TradeFilterModeType tradeFilterModeType;
		private DateTime beginDateTime;
		private DateTime endDateTime;
		private bool showAll;

		public SummaryViewPanelModel()
		{
			// The mode is written to the field directly, whereas ShowAll goes through its setter
			// below; tickerQuotesType keeps its type's default value.
			this.tradeFilterModeType = TradeFilterModeType.All;
			this.ShowAll = true;
			this.beginDateTime = DateTime.Now;
			// The default range ends now and starts DefaultPeriod() earlier.
			this.beginDateTime = this.beginDateTime.Subtract(DateOffsets.DefaultPeriod());
			// DateTime.Now is read a second time here, so the end can fall slightly after begin
			// plus DefaultPeriod().
			this.endDateTime = DateTime.Now;
		}

		public SummaryFilterState MakeWorkingCopy()
		{
			return new SummaryFilterState(this);
		}

		public TickerQuotesType TickerQuotesType
		{
			get => this.tickerQuotesType;
			set => this.SetProperty(ref this.tickerQuotesType, value, () => this.GetPropertyName(() => TickerQuotesType), new { TickerQuotesType });
		}

		public TradeFilterModeType TradeFilterModeType
		{
			get => this.tradeFilterModeType;
			set => this.SetProperty(ref this.tradeFilterModeType, value, () => this.GetPropertyName(() => TradeFilterModeType), new { TradeFilterModeType });
		}

		public DateTime BeginDateTime
		{
			get => this.beginDateTime;
			set => this.SetProperty(ref this.beginDateTime, value, () => this.GetPropertyName(() => BeginDateTime), new { BeginDateTime });
		}

		public DateTime EndDateTime
		{
			get => this.endDateTime;
			set => this.SetProperty(ref this.endDateTime, value, () => this.GetPropertyName(() => EndDateTime), new { EndDateTime });
		}

		public bool ShowAll
		{
			get => this.showAll;
			set => this.SetProperty(ref this.showAll, value, () => this.GetPropertyName(() => ShowAll), new { ShowAll });
		}
	}
}
