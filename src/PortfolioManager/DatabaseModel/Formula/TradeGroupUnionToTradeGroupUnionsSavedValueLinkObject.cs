/*
 * A persistent XPO link row that joins one TradeGroupUnionObject to one
 * TradeGroupUnionsSavedValueObject. The saved value owns these rows through its aggregated link
 * collection. It reads their TradeGroupUnionObject ends to build its Value list, so each row here
 * is one member of that list.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class TradeGroupUnionToTradeGroupUnionsSavedValueLinkObject : ModelObjectManyToManyLinkBase
    {
        public TradeGroupUnionToTradeGroupUnionsSavedValueLinkObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// TradeGroupUnion.
        /// </summary>
        [Association("TradeGroupUnionObject-TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects")]
        public TradeGroupUnionObject TradeGroupUnionObject
        {
            get { return m_TradeGroupUnionObject; }
            // Changing this end through SetPropertyValue changes which union the row adds to the
            // owner's Value list.
            set { this.SetPropertyValue("TradeGroupUnionObject", ref m_TradeGroupUnionObject, value); }
        }

        /// <summary>
        /// TradeGroupUnionsSavedValueObject.
        /// </summary>
        [Association("TradeGroupUnionsSavedValueObject-TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects")]
        public TradeGroupUnionsSavedValueObject TradeGroupUnionsSavedValueObject
        {
            get { return m_TradeGroupUnionsSavedValueObject; }
            // This end names the owning saved value; the rows are deleted with it.
            set { this.SetPropertyValue("TradeGroupUnionsSavedValueObject", ref m_TradeGroupUnionsSavedValueObject, value); }
        }

        // Fields...
        TradeGroupUnionObject m_TradeGroupUnionObject;
        TradeGroupUnionsSavedValueObject m_TradeGroupUnionsSavedValueObject;
    }
}
