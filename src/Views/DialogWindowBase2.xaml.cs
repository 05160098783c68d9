/*
 * Abstract window base that exposes its own WPF Dispatcher and Close through explicit
 * IDispatcherHost members, so callers holding only that interface can reach both.
 */
#region

using System.Windows.Threading;

#endregion

namespace Views
{
    public abstract partial class DialogWindowBase2 : WindowLauncher, IAlertView2, ICollectionView, IDispatcherHost
    {
        #region Constructors

        protected DialogWindowBase2()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }

        #endregion
    }
}
