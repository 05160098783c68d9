/*
 * Backs an import window page that shows one list of trades and an untyped selection bound from
 * the view. The list starts empty, and both setters go through the base SetProperty with the
 * property name.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.Util.Binding;
using System.Linq.Expressions;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	//This class holds all the logic so that we can link the model to the view
	public class Page8Model : SimpleBindableObject
	{
		#region Fields

		private SortableBindingList<TradeBase> tradeCollection;

		private object selectedItem;

		#endregion

		#region Constructors

		public Page8Model()
		{
			this.tradeCollection = new SortableBindingList<TradeBase>();
		}

		#endregion

		#region Properties

		public SortableBindingList<TradeBase> Trades
		{
			get { return this.tradeCollection; }
			set { this.SetProperty(ref this.tradeCollection, value, () => this.GetPropertyName(() => this.Trades), new { this.Trades }); }
		}

		/// <summary>
		/// Typed as object, so the view may assign any row item, and callers must cast it before
		/// use.
		/// </summary>
		public object SelectedItem
		{
			get { return this.selectedItem; }
			set { this.SetProperty(ref this.selectedItem, value, () => this.GetPropertyName(() => this.SelectedItem), new { this.SelectedItem }); }
		}

		#endregion

		#region Methods
		#endregion
	}
}
