/*
 * Models editing a sale already allocated against one open trade parcel. The editable quantity
 * starts at the close trade's recorded quantity, and that same quantity is removed from the
 * parcel's sold total so the sale being edited is not counted twice.
 */
using System.Linq.Expressions;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.BusinessModel.UserSellQuantity
{
    public class EditUserSellQuantity : UserSellQuantityBase
    {
        private readonly CloseTradeQuantityObject _closeTradeQuantityObject;

        private decimal _quantityToSell;

        public EditUserSellQuantity(IBusinessModelState businessModelState, OpenTradeQuantityObject openTradeQuantityObject, CloseTradeQuantityObject closeTradeQuantityObject) : base(businessModelState, openTradeQuantityObject)
        {
            _closeTradeQuantityObject = closeTradeQuantityObject;
            _quantityToSell = closeTradeQuantityObject.Quantity;
        }

        public CloseTradeQuantityObject CloseTradeQuantityObject => _closeTradeQuantityObject;

        /// <summary>
        /// Example: the parcel has 150 sold, and 50 of that is this close trade, so QuantitySold is
        /// 100 and the edited QuantityToSell is measured against those 100.
        /// </summary>
        public override decimal QuantitySold => OpenTradeQuantityObject.QuantitySold - CloseTradeQuantityObject.Quantity;

        public override decimal QuantityToSell
        {
            get => _quantityToSell;
            set => SetProperty(ref _quantityToSell, value, GetPropertyName, new { QuantityToSell });
        }

        private string GetPropertyName()
        {
            return BindableObject.NameOf(() => QuantityToSell);
        }
    }
}
