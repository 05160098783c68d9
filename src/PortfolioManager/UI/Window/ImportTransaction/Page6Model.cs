using System;
using PortfolioManager.Util.Binding;
using System.Linq.Expressions;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	//This class holds all the logic so that we can link the model to the view
	public class Page6Model : SimpleBindableObject
	{
		#region Fields

		private Object selectedItem;

		#endregion

		#region Constructors

		#endregion

		#region Properties

		public Object SelectedItem
		{
			get { return this.selectedItem; }
			// Changes go through SetProperty so bound views are notified; the lambda supplies the
			// property name instead of a string literal.
			set { this.SetProperty(ref this.selectedItem, value, () => this.GetPropertyName(() => this.SelectedItem), new { this.SelectedItem }); }
		}

		#endregion

		#region Methods
		#endregion
	}
}
