using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil.Quote;

namespace Views
{
    /// <summary>
    /// The quotes of one ticker, read from its end-of-day, tick and realtime quote files, with a
    /// dialog for each kind that enters a new quote and writes it to the ticker's file. Opened from
    /// the ticker list for the selected ticker.
    /// </summary>
    public sealed partial class TickerCommandModel : SessionWindowBase
    {
        private readonly ModelKey<TickerBaseObject> tickerKey;

        public TickerCommandModel(ViewContext2 state, ModelKey<TickerBaseObject> tickerKey) : base(state)
        {
            this.tickerKey = tickerKey;
            InitializeComponent();
        }

        public IEnumerable<IOpenInterestQuote> EndOfDayQuotes => TickerDataStore.QueryEndOfDayQuotes(tickerKey, AppSettingsStore.Instance.UserTickerDataSettings.MaxEndOfDayQuotes);

        public IEnumerable<IQuote> TickQuotes => TickerDataStore.QueryTickQuotes(tickerKey, AppSettingsStore.Instance.UserTickerDataSettings.MaxTickQuotes);

        public IEnumerable<IRealtimeQuote> RealtimeQuotes => TickerDataStore.QueryRealtimeQuotes(tickerKey, AppSettingsStore.Instance.UserTickerDataSettings.MaxRealtimeQuotes);

        private void NewEndOfDayQuote_Click(object sender, RoutedEventArgs e)
        {
            if (DialogHelper.TryShowDialog(() => new EndOfDayQuoteWindow(), out EndOfDayQuoteWindow window, this) && window.SaveClicked)
            {
                TickerDataStore.SaveEndOfDayQuotes(tickerKey, new IOpenInterestQuote[] { window.EndOfDayQuote });
                RaisePropertyChanged(nameof(EndOfDayQuotes));
            }
        }

        private void NewTickQuote_Click(object sender, RoutedEventArgs e)
        {
            if (DialogHelper.TryShowDialog(() => new TickQuoteEditWindow(), out TickQuoteEditWindow window, this) && window.SaveClicked)
            {
                TickerDataStore.SaveTickQuotes(tickerKey, new IQuote[] { window.TickQuote });
                RaisePropertyChanged(nameof(TickQuotes));
            }
        }

        private void NewRealtimeQuote_Click(object sender, RoutedEventArgs e)
        {
            if (DialogHelper.TryShowDialog(() => new NewRealtimeQuote(), out NewRealtimeQuote window, this) && window.SaveClicked)
            {
                TickerDataStore.SaveRealtimeQuotes(tickerKey, new IRealtimeQuote[] { window.RealtimeQuote });
                RaisePropertyChanged(nameof(RealtimeQuotes));
            }
        }
    }
}
