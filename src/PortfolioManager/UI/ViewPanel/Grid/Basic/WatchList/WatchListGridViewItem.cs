/*
 * Pairs a ticker with its latest quote for one watch-list grid row. The ticker is fixed once
 * built, while the quote can be swapped through the Quote setter.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.TickerDataUtil.Quote;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;
using System.Linq.Expressions;

namespace PortfolioManager.UI.ViewPanel.Grid.Basic.WatchList
{
    public class WatchListGridViewItem : SimpleBindableObject
    {
        public WatchListGridViewItem(TickerBase ticker, IReadOnlyQuote quote)
        {
            // Both arguments are stored as given, with no null check.
            mQuote = quote;
            mTicker = ticker;
        }

        public TickerBase Ticker
        {
            get => mTicker;
        }

        public IReadOnlyQuote Quote
        {
            get => mQuote;
            set
            {
                SetProperty(ref mQuote, value, () => nameof(Quote), new { Quote });
            }
        }

        private readonly TickerBase mTicker;
        private IReadOnlyQuote mQuote;
    }
}
