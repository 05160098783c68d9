/*
 * Window that lists currencies through a presenter built around itself and opens owned dialogs for
 * adding or editing a currency when that presenter asks.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.Currency;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    [ViewName("Currencys")]
    public partial class CurrencysView : LoggingWindowBase, ICurrencyCollectionView, IDispatcherHost
    {
        private readonly CurrencysPresenter _presenter;

        public CurrencysView()
        {
            InitializeComponent();
            // The presenter receives this view and calls back into ShowNewCurrencyWindow or
            // ShowEditCurrencyWindow to open dialogs.
            _presenter = new CurrencysPresenter(this);
            // Bindings resolve against the presenter, so this assignment must come after the
            // presenter exists; before that, the data context is still unset.
            DataContext = GetPresenter();
        }

        public CurrencysPresenter GetPresenter()
        {
            return _presenter;
        }

        public void ShowNewCurrencyWindow(IObjectRepository<CurrencyObject> currencies)
        {
            // A factory is passed instead of a ready window, and this view is given as the owner
            // so the dialog stays tied to it.
            DialogHelper.ShowOwnedDialog(() => new NewCurrencyWindow(currencies), this);
        }

        public void ShowEditCurrencyWindow(IModelObjectSource<CurrencyObject> currencies)
        {
            DialogHelper.ShowOwnedDialog(() => new CurrencyEditView(currencies), this);
        }
    }
}
