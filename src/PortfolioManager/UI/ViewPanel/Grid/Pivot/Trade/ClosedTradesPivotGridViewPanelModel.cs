/*
 * Holds the bindable filter state for the closed-trades pivot grid: a ShowAll flag and a date
 * range. A new instance shows everything over a window that ends now and starts DefaultPeriod
 * earlier. MakeWorkingCopy hands the whole model to a new ClosedTradesFilter.
 */
using System;

namespace PortfolioManager.UI.ViewPanel.Grid.Pivot.Trade {
    public class ClosedTradesPivotGridViewPanelModel : PortfolioManager.Util.Binding.SimpleBindableObject {
        private bool showAll = false;
        private DateTime beginDateTime;
        private DateTime endDateTime;

        public ClosedTradesPivotGridViewPanelModel() {
            // ShowAll is set through its property and so raises a change, while the dates below
            // are written straight to their fields without notification.
            this.ShowAll = true;
            // Example: if DefaultPeriod returned 30 days, begin would be 30 days before end; end
            // reads the clock separately, so it can be a little later than begin plus the period.
            this.beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
            this.endDateTime = DateTime.Now;
        }

        public ClosedTradesFilter MakeWorkingCopy() {
            return new ClosedTradesFilter(this);
        }

        public bool ShowAll {
            get => this.showAll;
            // Each setter passes the value read before assignment to SetProperty and names the
            // property lazily through the matching Get…PropertyName method.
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

        private string GetShowAllPropertyName() => this.GetPropertyName(() => this.ShowAll);
        private string GetBeginDateTimePropertyName() => this.GetPropertyName(() => this.BeginDateTime);
        private string GetEndDateTimePropertyName() => this.GetPropertyName(() => this.EndDateTime);
    }
}
