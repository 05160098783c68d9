/*
 * Abstract base for trade windows that loads the shared markup and implements IDispatcherHost. Its
 * explicit members hand the window's own Dispatcher and Close to callers that only know the
 * interface.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

namespace Views
{
    public abstract partial class TradeWindow : WindowLauncher, IDataBound, ICollectionView, IDispatcherHost
    {
        protected TradeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation that returns the window's own Dispatcher.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
