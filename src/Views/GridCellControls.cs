using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PortfolioManager.BusinessModel;

namespace Views
{
    /// <summary>
    /// Cell controls of the portfolio grids (PortfolioGridView) for the value kinds no other control
    /// shows (money on screen, tickers and aligned text in print). Neither has markup in the first
    /// commit, so each shows its value in a text block bound to the value property (printable ones
    /// styled by TextEditStyle).
    /// </summary>
    internal static class CellText
    {
        public static TextBlock Create(UserControl owner, DependencyProperty value, DependencyProperty alignment)
        {
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding(value.Name) { Source = owner });
            if (alignment != null)
            {
                text.SetBinding(TextBlock.TextAlignmentProperty, new Binding(alignment.Name) { Source = owner });
            }
            return text;
        }

        public static TextBlock CreatePrintable(UserControl owner, DependencyProperty value, DependencyProperty style)
        {
            var text = Create(owner, value, null);
            text.SetBinding(FrameworkElement.StyleProperty, new Binding(style.Name) { Source = owner });
            return text;
        }
    }

    public sealed class MoneyTextControl : NotifyingUserControl
    {
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(MoneyTextControl), new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty MoneyProperty = DependencyProperty.Register("Money", typeof(Money), typeof(MoneyTextControl));

        public MoneyTextControl()
        {
            Content = CellText.Create(this, MoneyProperty, TextAlignmentProperty);
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public Money Money
        {
            get { return (Money)GetValue(MoneyProperty); }
            set { SetValue(MoneyProperty, value); }
        }
    }

    public sealed class PrintableTickerControl : NotifyingUserControl
    {
        public static readonly DependencyProperty IsPrintingModeProperty = DependencyProperty.Register("IsPrintingMode", typeof(bool), typeof(PrintableTickerControl), new PropertyMetadata(false));
        public static readonly DependencyProperty TextEditStyleProperty = DependencyProperty.Register("TextEditStyle", typeof(Style), typeof(PrintableTickerControl));
        public static readonly DependencyProperty TickerProperty = DependencyProperty.Register("Ticker", typeof(TickerBase), typeof(PrintableTickerControl));

        public PrintableTickerControl()
        {
            Content = CellText.CreatePrintable(this, TickerProperty, TextEditStyleProperty);
        }

        public bool IsPrintingMode
        {
            get { return (bool)GetValue(IsPrintingModeProperty); }
            set { SetValue(IsPrintingModeProperty, value); }
        }

        public Style TextEditStyle
        {
            get { return (Style)GetValue(TextEditStyleProperty); }
            set { SetValue(TextEditStyleProperty, value); }
        }

        public TickerBase Ticker
        {
            get { return (TickerBase)GetValue(TickerProperty); }
            set { SetValue(TickerProperty, value); }
        }
    }

    public sealed class PrintableAlignedTextControl : NotifyingUserControl
    {
        public static readonly DependencyProperty IsPrintingModeProperty = DependencyProperty.Register("IsPrintingMode", typeof(bool), typeof(PrintableAlignedTextControl), new PropertyMetadata(false));
        public static readonly DependencyProperty TextEditStyleProperty = DependencyProperty.Register("TextEditStyle", typeof(Style), typeof(PrintableAlignedTextControl));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(PrintableAlignedTextControl));

        public PrintableAlignedTextControl()
        {
            Content = CellText.CreatePrintable(this, ValueProperty, TextEditStyleProperty);
        }

        public bool IsPrintingMode
        {
            get { return (bool)GetValue(IsPrintingModeProperty); }
            set { SetValue(IsPrintingModeProperty, value); }
        }

        public Style TextEditStyle
        {
            get { return (Style)GetValue(TextEditStyleProperty); }
            set { SetValue(TextEditStyleProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
