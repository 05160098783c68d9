/*
 * A persistent XPO link row that joins one TradeGroupObject to one TradeGroupsSavedValueObject.
 * Through these rows a saved value can hold many trade groups, and a trade group can appear in
 * many saved values.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class TradeGroupToTradeGroupsSavedValueLinkObject : ModelObjectManyToManyLinkBase
    {
        public TradeGroupToTradeGroupsSavedValueLinkObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// TradeGroup.
        /// </summary>
        [Association("TradeGroupObject-TradeGroupToTradeGroupsSavedValueLinkObjects")]
        public TradeGroupObject TradeGroupObject
        {
            get { return m_TradeGroupObject; }
            // SetPropertyValue stores the new end and reports the change, so the unit of work
            // writes this link row with its updated reference on commit.
            set { this.SetPropertyValue("TradeGroupObject", ref m_TradeGroupObject, value); }
        }

        /// <summary>
        /// TradeGroupsSavedValueObject.
        /// </summary>
        [Association("TradeGroupsSavedValueObject-TradeGroupToTradeGroupsSavedValueLinkObjects")]
        public TradeGroupsSavedValueObject TradeGroupsSavedValueObject
        {
            get { return m_TradeGroupsSavedValueObject; }
            set { this.SetPropertyValue("TradeGroupsSavedValueObject", ref m_TradeGroupsSavedValueObject, value); }
        }

        // Fields...
        TradeGroupObject m_TradeGroupObject;
        /// <summary>
        /// Both ends start null until assigned.
        /// </summary>
        TradeGroupsSavedValueObject m_TradeGroupsSavedValueObject;
    }
}
