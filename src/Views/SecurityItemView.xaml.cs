/*
 * Abstract window base that implements IDispatcherHost by passing Dispatcher and Close straight to
 * the class's own members.
 */
using System.Windows.Threading;

using DevExpress.Xpo;

namespace Views
{
    public abstract partial class ValidatedWindowBase : IEditableEntity, ICollectionView, IDispatcherHost
    {
        protected ValidatedWindowBase()
        {
            this.InitializeComponent();
        }

        Dispatcher IDispatcherHost.Dispatcher => this.Dispatcher;

        void IDispatcherHost.Close()
        {
            this.Close();
        }
    }
}
