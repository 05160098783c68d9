/*
 * One row of the many-to-many join between a trade-group union and a trade group. Creating a row
 * adds the group to the union, and deleting it removes the group. Both ends mark their collection
 * of these rows Aggregated, so deleting either the union or the group removes the row.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public sealed class TradeGroupUnionToTradeGroupLinkObject : ModelObjectManyToManyLinkBase
    {
        public TradeGroupUnionToTradeGroupLinkObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private TradeGroupUnionObject m_TradeGroupUnionObject;
        private TradeGroupObject m_TradeGroupObject;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// The association name pairs this end with the union's aggregated link collection. The
        /// ManyToManyAlias on both classes reads this property.
        /// </summary>
        [Association("TradeGroupUnionObject-TradeGroupUnionToTradeGroupLinkObjects")]
        public TradeGroupUnionObject TradeGroupUnionObject
        {
            get { return m_TradeGroupUnionObject; }
            set { SetPropertyValue("TradeGroupUnionObject", ref m_TradeGroupUnionObject, value); }
        }

        /// <summary>
        /// Other end of the join. The union's open-trade query steps through this property to reach
        /// the group's trade links.
        /// </summary>
        [Association("TradeGroupObject-TradeGroupUnionToTradeGroupLinkObjects")]
        public TradeGroupObject TradeGroupObject
        {
            get { return m_TradeGroupObject; }
            set { SetPropertyValue("TradeGroupObject", ref m_TradeGroupObject, value); }
        }
    }
}
