/*
 * User control holding a bound currency-rate object; a button click opens a modal conversion view
 * for that object's source and target currencies, and on OK writes the chosen rate back into the
 * bound object.
 */
namespace Views
{
    using System;
    using System.Windows;

    public sealed partial class CurrencyRateEditor : NotifyingUserControl
    {
        public CurrencyRateEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default is null; the click handler reads this value
        /// without a check, so it must be set before the button is used.
        /// </summary>
        public static readonly DependencyProperty ExchangeRateProperty = DependencyProperty.Register(StringResolver.GetString(-997496944), typeof(ICurrencyRateBinding), typeof(CurrencyRateEditor));

        public ICurrencyRateBinding CurrencyConversionRate
        {
            get { return (ICurrencyRateBinding)GetValue(ExchangeRateProperty); }
            set { SetValue(ExchangeRateProperty, value); }
        }

        private void ConvertButton_Click(object sender, RoutedEventArgs e)
        {
            Window owner = Window.GetWindow(this);
            CurrencyConversionView conversionView;
            // The factory delays building the view until the helper shows it, and only a true
            // result provides a view whose presenter can be read.
            if (DialogHelper.TryShowDialog(new Func<CurrencyConversionView>(() => new CurrencyConversionView(CurrencyConversionRate.SourceCurrencyObject, CurrencyConversionRate.TargetCurrencyObject)), out conversionView, owner))
            {
                if (conversionView.GetPresenter().WasOkClicked)
                {
                    // A null rate from the presenter is stored as zero rather than leaving the
                    // previous rate in place.
                    CurrencyConversionRate.ConversionRate = conversionView.GetPresenter().ConversionRate ?? decimal.Zero;
                }
            }
        }
    }
}
