/*
 * Holds the bindable filter state for the open-trades pivot grid: a ticker quotes type, a ShowAll
 * flag and a date range. A new instance shows everything over a window that ends now and starts
 * DefaultPeriod earlier. The quotes type keeps its enum default until set. MakeWorkingCopy hands
 * the whole model to a new OpenTradesFilter.
 */
using System;
using PortfolioManager.TickerDataUtil;

namespace PortfolioManager.UI.ViewPanel.Grid.Pivot.Trade {
    public class OpenTradesPivotGridViewPanelModel : PortfolioManager.Util.Binding.SimpleBindableObject {
        /// <summary>
        /// Starts as the enum's zero value and is only changed through the TickerQuotesType setter.
        /// </summary>
        private TickerQuotesType tickerQuotesType = default(TickerQuotesType);
        private bool showAll = false;
        private DateTime beginDateTime;
        private DateTime endDateTime;

        public OpenTradesPivotGridViewPanelModel() {
            // Only ShowAll goes through its setter here, so only it raises a change during
            // construction; the date fields are assigned directly.
            this.ShowAll = true;
            // Example: if DefaultPeriod returned 7 days, begin would be 7 days before end; end
            // reads the clock separately, so it can be a little later than begin plus the period.
            this.beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            this.endDateTime = DateTime.Now;
        }

        public OpenTradesFilter MakeWorkingCopy() {
            return new OpenTradesFilter(this);
        }

        public TickerQuotesType TickerQuotesType {
            get => this.tickerQuotesType;
            // Each setter passes the value read before assignment to SetProperty and names the
            // property lazily through the matching Get…PropertyName method, which is what bound
            // views see in the change notification.
            set => this.SetProperty(ref this.tickerQuotesType, value, new Func<string>(this.GetTickerQuotesTypePropertyName), new ValueHolder<TickerQuotesType>(this.TickerQuotesType));
        }

        public bool ShowAll {
            get => this.showAll;
            set => this.SetProperty(ref this.showAll, value, new Func<string>(this.GetShowAllPropertyName), new ValueHolder<bool>(this.ShowAll));
        }

        public DateTime BeginDateTime {
            get => this.beginDateTime;
            set => this.SetProperty(ref this.beginDateTime, value, new Func<string>(this.GetBeginDateTimePropertyName), new ValueHolder<DateTime>(this.BeginDateTime));
        }

        public DateTime EndDateTime {
            get => this.endDateTime;
            set => this.SetProperty(ref this.endDateTime, value, new Func<string>(this.GetEndDateTimePropertyName), new EntryHolder<DateTime>(this.EndDateTime));
        }
        
        private string GetTickerQuotesTypePropertyName() => this.GetPropertyName(() => this.TickerQuotesType);
        private string GetShowAllPropertyName() => this.GetPropertyName(() => this.ShowAll);
        private string GetBeginDateTimePropertyName() => this.GetPropertyName(() => this.BeginDateTime);
        private string GetEndDateTimePropertyName() => this.GetPropertyName(() => this.EndDateTime);
    }
}
