/*
 * Abstract window base that opens a new-currency dialog owned by itself, using the supplied
 * repository, and exposes its WPF dispatcher and closing through explicitly implemented
 * IDispatcherHost members.
 */
using DevExpress.Xpf.Docking;
using PortfolioManager;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System.Windows;
using System.Windows.Threading;

namespace Views {
    public abstract partial class CurrencyViewBase : LoggingWindowBase, ICurrencyLoader, IDispatcherHost {
        protected CurrencyViewBase() {
            this.InitializeComponent();
        }

        public void ShowNewCurrencyWindow(IObjectRepository<CurrencyObject> repository) {
            // A factory lambda is passed instead of a built window, so DialogHelper constructs the
            // dialog with this view as owner.
            DialogHelper.ShowOwnedDialog(() => new
                    NewCurrencyWindow(repository), this);
        }

        Dispatcher IDispatcherHost.Dispatcher {
            get {
                return base.Dispatcher;
            }
        }

        void IDispatcherHost.Close() {
            this.Close();
        }
    }
}
