/*
 * Abstract window base that loads its markup on construction and hands its dispatcher and close
 * operation to callers through explicit IDispatcherHost members.
 */
namespace Views
{
    using System.Windows.Threading;

    public abstract partial class ComponentViewBase : WindowLauncher, IDataBound, ICollectionView, IDispatcherHost
    {
        protected ComponentViewBase()
        {
            InitializeComponent();
        }

        Dispatcher IDispatcherHost.Dispatcher
        {
            get { return Dispatcher; }
        }

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
