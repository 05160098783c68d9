/*
 * Models a sale not yet recorded against an open trade parcel, whose bindable QuantityToSell
 * starts at the value passed to the constructor.
 */
using System.Linq.Expressions;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.BusinessModel.UserSellQuantity
{
    public class NewUserSellQuantity : UserSellQuantityBase
    {
        private decimal _quantityToSell;

        public NewUserSellQuantity(IBusinessModelState businessModelState, OpenTradeQuantityObject openTradeQuantityObject, decimal quantityToSell) : base(businessModelState, openTradeQuantityObject)
        {
            _quantityToSell = quantityToSell;
        }

        /// <summary>
        /// Nothing of this sale is stored yet, so the parcel's full sold total counts as already
        /// sold, unlike the edit case, which subtracts its own quantity.
        /// </summary>
        public override decimal QuantitySold => OpenTradeQuantityObject.QuantitySold;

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
