/*
 * Is the shared base for one sell-quantity entry bound to a single open trade lot. The Price is
 * built once in the constructor from the ticker's currency and the lot's price. Quantity, the date
 * and the sell limit are read through to the lot on each access. Subclasses supply how much is to
 * sell and how much is already sold, and ProjectedQuantitySold adds the two.
 */
using System;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel.UserSellQuantity
{
    public abstract class UserSellQuantityBase : BusinessModelItem
    {
        #region Constructors

        protected UserSellQuantityBase(IBusinessModelState businessModelState, OpenTradeQuantityObject openTradeQuantityObject) : base(businessModelState)
        {
            _openTradeQuantityObject = openTradeQuantityObject;
            // Dereferences the lot, its trade and the ticker, so a null openTradeQuantityObject
            // throws a NullReferenceException here.
            _price = new Money(openTradeQuantityObject.OpenTradeBaseObject.TickerBaseObject.CurrencyObject, openTradeQuantityObject.Price);
        }

        #endregion Constructors

        #region Methods

        protected override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);

            // ProjectedQuantitySold is declared to depend on both quantities its getter adds, so a
            // change to either one is reported for it too.
            AddPropertyDependency(propertyDependencyTree, () => ProjectedQuantitySold, () => QuantityToSell);
            AddPropertyDependency(propertyDependencyTree, () => ProjectedQuantitySold, () => QuantitySold);
        }

        #endregion Methods

        #region Properties

        public OpenTradeQuantityObject OpenTradeQuantityObject
        {
            get { return _openTradeQuantityObject; }
        }

        public abstract decimal QuantityToSell { get; set; }

        public DateTime TransactionDateTime
        {
            // The list orders entries by this date for its assignment strategy, and its date
            // filter tests it.
            get { return OpenTradeQuantityObject.OpenTradeBaseObject.TransactionDateTime; }
        }

        public Money Price
        {
            get { return _price; }
        }

        public decimal MaxSoldQuantityAllowed
        {
            get { return OpenTradeQuantityObject.MaxSoldQuantityAllowed; }
        }

        public decimal Quantity
        {
            get { return OpenTradeQuantityObject.Quantity; }
        }

        public abstract decimal QuantitySold { get; }

        public decimal ProjectedQuantitySold
        {
            // Example: 5 to sell on a lot with 10 already sold gives 15.
            get { return QuantityToSell + QuantitySold; }
        }

        private readonly OpenTradeQuantityObject _openTradeQuantityObject;
        private readonly Money _price;

        #endregion Properties
    }
}
