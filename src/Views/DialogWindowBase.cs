using System.Windows;
using System.Windows.Threading;
using PortfolioManager.Presentation;

namespace Views {
	public abstract partial class DialogWindowBase : IParameterEditor, IBindableView, IWindowHost {
		protected DialogWindowBase() {
			InitializeComponent();
		}

		/// <summary>
		/// Exposes the window's dispatcher through the host interface.
		/// </summary>
		Dispatcher IWindowHost.Dispatcher => Dispatcher;

		void IWindowHost.CloseWindow() {
			// Closing through the interface closes this dialog window.
			Close();
		}
	}
}
