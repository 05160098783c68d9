/*
 * Holds one bindable selection typed as object, so any item can be stored in it and readers must
 * cast it back to the type they expect.
 */
using System.Diagnostics;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using MarketObject = PortfolioManager.DatabaseModel.MarketObject;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	public class Page4Model : SimpleBindableObject
	{
		#region fields

		private object _selectedItem;

		public object SelectedItem
		{
			[DebuggerStepThrough]
			get { return _selectedItem; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedItem, value, () => GetPropertyName(() => SelectedItem), new { SelectedItem }); }
		}

		#endregion
	}
}
