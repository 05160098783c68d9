/*
 * Backs one page of the transaction import window with two lists, open trades and close trades,
 * plus a selected entry for each that the view binds to. The constructor starts both lists empty.
 * Every setter routes through the base SetProperty with the property's name and an anonymous
 * object holding the value read before the assignment.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.Util.Binding;
using System.Linq.Expressions;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	//This class holds all the logic so that we can link the model to the view
	public class Page7Model : SimpleBindableObject
	{
		#region Fields

		private SortableBindingList<OpenTradeBase> openTradeCollection;
		private SortableBindingList<CloseTradeBase> closeTradeCollection;

		private OpenTradeBase selectedOpenTrade;
		private CloseTradeBase selectedCloseTrade;

		#endregion

		#region Constructors

		public Page7Model()
		{
			// Both lists are created here so the view sees empty lists rather than null before a
			// setter replaces them.
			this.openTradeCollection = new SortableBindingList<OpenTradeBase>();
			this.closeTradeCollection = new SortableBindingList<CloseTradeBase>();
		}

		#endregion

		#region Properties

		public SortableBindingList<OpenTradeBase> OpenTrades
		{
			get { return this.openTradeCollection; }
			set { this.SetProperty(ref this.openTradeCollection, value, () => this.GetPropertyName(() => this.OpenTrades), new { this.OpenTrades }); }
		}

		public SortableBindingList<CloseTradeBase> CloseTrades
		{
			get { return this.closeTradeCollection; }
			set { this.SetProperty(ref this.closeTradeCollection, value, () => this.GetPropertyName(() => this.CloseTrades), new { this.CloseTrades }); }
		}

		/// <summary>
		/// The selection is stored apart from the list, and nothing here checks that it is an item
		/// of OpenTrades.
		/// </summary>
		public OpenTradeBase SelectedOpenTrade
		{
			get { return this.selectedOpenTrade; }
			set { this.SetProperty(ref this.selectedOpenTrade, value, () => this.GetPropertyName(() => this.SelectedOpenTrade), new { this.SelectedOpenTrade }); }
		}

		public CloseTradeBase SelectedCloseTrade
		{
			get { return this.selectedCloseTrade; }
			set { this.SetProperty(ref this.selectedCloseTrade, value, () => this.GetPropertyName(() => this.SelectedCloseTrade), new { this.SelectedCloseTrade }); }
		}

		#endregion

		#region Methods
		#endregion
	}
}
