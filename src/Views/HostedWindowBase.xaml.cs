using System.Windows.Threading;

namespace Views
{
	public abstract partial class HostedWindowBase : WindowLauncher, IActivatable, ICollectionView, IDispatcherHost
	{
		/// <summary>
		/// Hosted windows have no markup of their own (no XAML is declared for this class).
		/// </summary>
		protected HostedWindowBase()
		{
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
