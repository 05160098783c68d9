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
    public sealed partial class CurrencyConversionView : LoggingWindowBase, CurrencyConversionCalcView, IDispatcherHost
    {
        private readonly CurrencyConversionCalcPresenter presenter;

        public CurrencyConversionView(CurrencyObject fromCurrency, CurrencyObject toCurrency)
        {
            InitializeComponent();
            presenter = new CurrencyConversionCalcPresenter(this, fromCurrency, toCurrency);
            DataContext = GetPresenter();
        }

        public CurrencyConversionCalcPresenter GetPresenter()
        {
            return presenter;
        }

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close() => Close();
    }
}
