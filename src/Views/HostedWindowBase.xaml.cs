using System.Windows.Threading;

namespace Views
{
	public abstract partial class HostedWindowBase : IPageContent, IActivatable, IBindableView, IWindowHost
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
		/// IWindowHost.
		/// </summary>
		Dispatcher IWindowHost.Dispatcher
		{
			get { return Dispatcher; }
		}

		void IWindowHost.Close()
		{
			Close();
		}
	}
}
