/*
 * One row of the many-to-many join between a trade group and an open trade. Creating a row adds
 * the trade to the group, and deleting it removes the trade. Deleting the group removes its rows,
 * because the group marks this association Aggregated.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public sealed class TradeGroupToOpenTradeLinkObject : ModelObjectManyToManyLinkBase
    {
        public TradeGroupToOpenTradeLinkObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private TradeGroupObject m_TradeGroupObject;
        private OpenTradeBaseObject m_OpenTradeBaseObject;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// The association name matches the aggregated collection on TradeGroupObject, which is how
        /// XPO pairs the two ends.
        /// </summary>
        [Association("TradeGroupObject-TradeGroupToOpenTradeLinkObjects")]
        public TradeGroupObject TradeGroupObject
        {
            get { return m_TradeGroupObject; }
            set { SetPropertyValue("TradeGroupObject", ref m_TradeGroupObject, value); }
        }

        /// <summary>
        /// Other end of the join. TradeGroupUnionObject.OpenTradeBaseObjects filters trades by this
        /// property's path.
        /// </summary>
        [Association("OpenTradeBaseObject-TradeGroupToOpenTradeLinkObjects")]
        public OpenTradeBaseObject OpenTradeBaseObject
        {
            get { return m_OpenTradeBaseObject; }
            set { SetPropertyValue("OpenTradeBaseObject", ref m_OpenTradeBaseObject, value); }
        }
    }
}
