using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.CurrencyConversionCalc;

namespace Views
{
    /// <summary>
    /// Dialog that derives a conversion rate from an amount in the source currency and the amount
    /// it converts to in the target currency (CurrencyConversionCalcPresenter). The caller reads
    /// WasOkClicked and ConversionRate from the presenter after the dialog closes.
    /// </summary>
    public sealed class CurrencyConversionView : LoggingWindowBase, CurrencyConversionCalcView, IDispatcherHost
    {
        private readonly CurrencyConversionCalcPresenter presenter;

        public CurrencyConversionView(CurrencyObject fromCurrency, CurrencyObject toCurrency)
        {
            presenter = new CurrencyConversionCalcPresenter(this, fromCurrency, toCurrency);
            DataContext = GetPresenter();
            SizeToContent = SizeToContent.WidthAndHeight;

            var grid = new Grid { Margin = new Thickness(8) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 120 });
            AddRow(grid, 0, nameof(CurrencyConversionCalcPresenter.FromCurrency), nameof(CurrencyConversionCalcPresenter.FromValue));
            AddRow(grid, 1, nameof(CurrencyConversionCalcPresenter.ToCurrency), nameof(CurrencyConversionCalcPresenter.ToValue));

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.SetBinding(Button.CommandProperty, new Binding(nameof(CurrencyConversionCalcPresenter.OkCommand)));
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            cancel.SetBinding(Button.CommandProperty, new Binding(nameof(CurrencyConversionCalcPresenter.CancelCommand)));
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            Grid.SetRow(buttons, 2);
            Grid.SetColumnSpan(buttons, 2);
            grid.RowDefinitions.Add(new RowDefinition());
            grid.Children.Add(buttons);
            Content = grid;
        }

        private static void AddRow(Grid grid, int row, string currencyPath, string valuePath)
        {
            grid.RowDefinitions.Add(new RowDefinition());
            var currency = new TextBlock { Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
            currency.SetBinding(TextBlock.TextProperty, new Binding(currencyPath));
            var value = new TextBox { Margin = new Thickness(4) };
            value.SetBinding(TextBox.TextProperty, new Binding(valuePath) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Grid.SetRow(currency, row);
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            grid.Children.Add(currency);
            grid.Children.Add(value);
        }

        public CurrencyConversionCalcPresenter GetPresenter()
        {
            return presenter;
        }

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close() => Close();
    }
}
