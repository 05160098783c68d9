using System.Windows.Threading;

namespace Views
{
	public abstract partial class HostedWindowBase : WindowLauncher, IActivatable, ICollectionView, IDispatcherHost
	{
		/// <summary>
		/// Hosted windows are loaded from their XAML in the constructor.
		/// </summary>
		protected HostedWindowBase()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Explicit implementation exposes the control's own dispatcher to callers holding an
		/// IDispatcherHost.
		/// </summary>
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
