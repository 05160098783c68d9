/*
 * Pairs an open trade with a decimal quantity. The trade is fixed at construction and read-only,
 * while Quantity stays editable and its setter goes through the base SetProperty with the property
 * name.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using System.Linq.Expressions;

namespace PortfolioManager.UI.Window.Income.Common
{
	public class AssignedIncomeQuantityModel : SimpleBindableObject
	{
		private readonly OpenTradeBaseObject openTradeBaseObject;
		private decimal quantity;

		public AssignedIncomeQuantityModel(OpenTradeBaseObject openTradeBaseObject, decimal quantity)
		{
			this.openTradeBaseObject = openTradeBaseObject;
			this.quantity = quantity;
		}

		public OpenTradeBaseObject OpenTradeBaseObject
		{
			get { return this.openTradeBaseObject; }
		}

		public decimal Quantity
		{
			get { return this.quantity; }
			set { this.SetProperty(ref this.quantity, value, () => this.GetPropertyName(() => this.Quantity), new { this.Quantity }); }
		}
	}
}
