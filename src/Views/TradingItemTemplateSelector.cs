/*
 * Chooses a data template for each list item by the item's runtime note type, picking among
 * template properties that are set on the selector, usually in XAML. Checks run top to bottom and
 * the first match wins. Other items go to the base selector, which returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed class TradingItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SummaryTemplate { get; set; }

        public DataTemplate EquityTemplate { get; set; }
        public DataTemplate FutureTemplate { get; set; }
        public DataTemplate FxTemplate { get; set; }
        public DataTemplate OptionTemplate { get; set; }
        public DataTemplate SwapTemplate { get; set; }
        public DataTemplate LoanTemplate { get; set; }
        public DataTemplate CashTemplate { get; set; }
        public DataTemplate FundTemplate { get; set; }
        public DataTemplate RepoTemplate { get; set; }

        /// <summary>
        /// A note type that derives from more than one checked type gets the template of the first
        /// check it passes. A template property left unset returns null, the same as no match.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is TradingItem tradingItem)
            {
                // Summary.
                if (tradingItem is SummaryNote) return SummaryTemplate;

                // Instruments.
                if (tradingItem is EquityNote) return EquityTemplate;
                if (tradingItem is OptionNote) return OptionTemplate;
                if (tradingItem is FutureNote) return FutureTemplate;
                if (tradingItem is FxNote) return FxTemplate;
                if (tradingItem is SwapNote) return SwapTemplate;
                if (tradingItem is LoanNote) return LoanTemplate;
                if (tradingItem is CashNote) return CashTemplate;
                if (tradingItem is FundNote) return FundTemplate;
                if (tradingItem is RepoNote) return RepoTemplate;

                // This is reached by trading items that are none of the listed note types.
                return base.SelectTemplate(item, container);
            }

            // This is reached by items that are not trading items, including null.
            return base.SelectTemplate(item, container);
        }
    }
}
