/*
 * A persistent XPO link row that pairs one TradeGroupObject with one
 * TradeGroupsTestingValueObject, giving a many-to-many relation between trade groups and testing
 * values. It has the same shape as the saved-value link type.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class TradeGroupToTradeGroupsTestingValueLinkObject : ModelObjectManyToManyLinkBase
    {
        public TradeGroupToTradeGroupsTestingValueLinkObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// TradeGroup.
        /// </summary>
        [Association("TradeGroupObject-TradeGroupToTradeGroupsTestingValueLinkObjects")]
        public TradeGroupObject TradeGroupObject
        {
            get { return m_TradeGroupObject; }
            // SetPropertyValue updates the field and notifies XPO, so the changed end is written
            // on commit.
            set { this.SetPropertyValue("TradeGroupObject", ref m_TradeGroupObject, value); }
        }

        /// <summary>
        /// TradeGroupsTestingValueObject.
        /// </summary>
        [Association("TradeGroupsTestingValueObject-TradeGroupToTradeGroupsTestingValueLinkObjects")]
        public TradeGroupsTestingValueObject TradeGroupsTestingValueObject
        {
            get { return m_TradeGroupsTestingValueObject; }
            // The association names on both ends must match those declared by the related classes,
            // or XPO cannot pair the collections.
            set { this.SetPropertyValue("TradeGroupsTestingValueObject", ref m_TradeGroupsTestingValueObject, value); }
        }

        // Fields...
        TradeGroupObject m_TradeGroupObject;
        private TradeGroupsTestingValueObject m_TradeGroupsTestingValueObject;
    }
}
