/*
 * Shows the list of currency conversion maps and binds it to a presenter that is created with this
 * window as its callback target. The presenter reaches back through the implemented interfaces to
 * open owned dialogs for creating, editing or setting up parameters of a map. It also reaches the
 * window's dispatcher and closes the window without needing a Window reference.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.CurrencyConversionMap;
using System.Windows;
using System.Windows.Threading;

namespace Views
{
    [ViewName("CurrencyConversionMaps")]
    public sealed partial class CurrencyConversionMapsWindow : WindowLauncher, IConversionMapLoader, ICollectionView, IDispatcherHost
    {
        private readonly CurrencyConversionMapsPresenter currencyConversionMapPresenter;

        public CurrencyConversionMapsWindow(ViewContext2 context)
        {
            InitializeComponent();
            // Must run before DataContext is set, because GetPresenter returns this field and
            // would otherwise hand the binding null.
            currencyConversionMapPresenter = new CurrencyConversionMapsPresenter(this, context);
            DataContext = GetPresenter();
        }

        public CurrencyConversionMapsPresenter GetPresenter() => currencyConversionMapPresenter;

        /// <summary>
        /// Each Show method passes a factory rather than a built window, and the dialog is owned by
        /// this window.
        /// </summary>
        public void ShowNewCurrencyConversionMapWindow(ViewContext2 context, IObjectRepository<CurrencyConversionMapObject> inConversionMapObjects) => DialogHelper.ShowOwnedDialog(() => new CurrencyConversionMapWindow(context, inConversionMapObjects), this);

        public void ShowEditCurrencyConversionMapWindow(ViewContext2 context, IModelObjectSource<CurrencyConversionMapObject> inConversionMapObject) => DialogHelper.ShowOwnedDialog(() => new CurrencyConversionMapEditor(context, inConversionMapObject), this);

        public void ShowSetupParametersWindow(ViewContext2 context, ModelKey<CurrencyConversionMapObject> inConversionMapKey) => DialogHelper.ShowOwnedDialog(() => new ObjectEditorWindow(context, inConversionMapKey), this);

        /// <summary>
        /// Explicit implementations forward to the window's own Dispatcher and Close, so callers
        /// holding only IDispatcherHost can reach the UI thread and close the window.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close() => Close();
    }
}
