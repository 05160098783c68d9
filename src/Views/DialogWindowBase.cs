/*
 * Base dialog that exposes its Dispatcher and Close only through explicit IDispatcherHost members.
 */
using System.Windows;
using System.Windows.Threading;

namespace Views {
	public abstract partial class DialogWindowBase : IParameterEditor, ICollectionView, IDispatcherHost {
		protected DialogWindowBase() {
			InitializeComponent();
		}

		Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

		void IDispatcherHost.Close() {
			Close();
		}
	}
}
