/*
 * Persists a named trade group owned by a user and tied to a currency, using DevExpress XPO.
 * Membership in trades, unions and shared testing or saved values is stored as separate link rows,
 * and each many-to-many list is exposed through an alias over those rows. Owned saved and testing
 * values hang off one-to-many associations. A new group starts Open once XPO finishes constructing
 * it.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel
{
    public class TradeGroupObject : ModelObjectBase
    {
        public TradeGroupObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Filled on the first read of TypeSafeTradeGroupObjectID and reused after that, so every
        /// read returns the same key instance.
        /// </summary>
        private ModelKey<TradeGroupObject> m_TypeSafeTradeGroupObjectID;

        private UserObject m_UserObject;
        private CurrencyObject m_CurrencyObject;
        private string m_Name;
        private string m_Description;
        private TradeGroupStatusType m_Status;

        /// <summary>
        /// XPO calls this only for newly created objects, not for ones loaded from the database.
        /// Rows already stored keep their saved Status.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            Status = TradeGroupStatusType.Open;
        }

        [NonPersistent] public ModelKey<TradeGroupObject> TypeSafeTradeGroupObjectID
        {
            get
            {
                // The key is built from this object through the conversion ModelKey defines, and
                // only on the first access.
                if (m_TypeSafeTradeGroupObjectID == null)
                    m_TypeSafeTradeGroupObjectID = this;

                return m_TypeSafeTradeGroupObjectID;
            }
        }

        /// <summary>
        /// Read-only view of the unions this group belongs to, resolved through the
        /// TradeGroupUnionObject end of each link row. To add or remove membership, create or
        /// delete TradeGroupUnionToTradeGroupLinkObject rows.
        /// </summary>
        [ManyToManyAlias("TradeGroupUnionToTradeGroupLinkObjects", "TradeGroupUnionObject")]
        public IList<TradeGroupUnionObject> TradeGroupUnionObjects
        {
            get { return GetList<TradeGroupUnionObject>("TradeGroupUnionObjects"); }
        }

        /// <summary>
        /// Aggregated makes XPO delete these link rows along with the group. The union keeps
        /// existing and simply loses this member.
        /// </summary>
        [Association("TradeGroupObject-TradeGroupUnionToTradeGroupLinkObjects"), Aggregated]
        public IList<TradeGroupUnionToTradeGroupLinkObject> TradeGroupUnionToTradeGroupLinkObjects
        {
            get { return GetList<TradeGroupUnionToTradeGroupLinkObject>("TradeGroupUnionToTradeGroupLinkObjects"); }
        }

        /// <summary>
        /// Testing values owned only by this group, deleted along with it.
        /// </summary>
        [Association("TradeGroupObject-TradeGroupTestingValueObjects"), Aggregated]
        public IList<TradeGroupTestingValueObject> TradeGroupTestingValueObjects
        {
            get { return GetList<TradeGroupTestingValueObject>("TradeGroupTestingValueObjects"); }
        }

        [Association("TradeGroupObject-TradeGroupSavedValueObjects"), Aggregated]
        public IList<TradeGroupSavedValueObject> TradeGroupSavedValueObjects
        {
            get { return GetList<TradeGroupSavedValueObject>("TradeGroupSavedValueObjects"); }
        }

        /// <summary>
        /// Trades in this group, resolved through the OpenTradeBaseObject end of each
        /// TradeGroupToOpenTradeLinkObject. TradeGroupUnionObject.OpenTradeBaseObjects queries
        /// across this same link.
        /// </summary>
        [ManyToManyAlias("TradeGroupToOpenTradeLinkObjects", "OpenTradeBaseObject")]
        public IList<OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get { return GetList<OpenTradeBaseObject>("OpenTradeBaseObjects"); }
        }

        /// <summary>
        /// Deleting the group also deletes its trade link rows, but not the trades those rows point
        /// to.
        /// </summary>
        [Association("TradeGroupObject-TradeGroupToOpenTradeLinkObjects"), Aggregated]
        public IList<TradeGroupToOpenTradeLinkObject> TradeGroupToOpenTradeLinkObjects
        {
            get { return GetList<TradeGroupToOpenTradeLinkObject>("TradeGroupToOpenTradeLinkObjects"); }
        }

        /// <summary>
        /// The same alias-over-link pattern, here for testing values that several groups share.
        /// </summary>
        [ManyToManyAlias("TradeGroupToTradeGroupsTestingValueLinkObjects", "TradeGroupsTestingValueObject")]
        public IList<TradeGroupsTestingValueObject> TradeGroupsTestingValueObjects
        {
            get { return GetList<TradeGroupsTestingValueObject>("TradeGroupsTestingValueObjects"); }
        }

        [Association("TradeGroupObject-TradeGroupToTradeGroupsTestingValueLinkObjects"), Aggregated]
        public IList<TradeGroupToTradeGroupsTestingValueLinkObject> TradeGroupToTradeGroupsTestingValueLinkObjects
        {
            get
            {
                return GetList<TradeGroupToTradeGroupsTestingValueLinkObject>(
                    "TradeGroupToTradeGroupsTestingValueLinkObjects");
            }
        }

        [ManyToManyAlias("TradeGroupToTradeGroupsSavedValueLinkObjects", "TradeGroupsSavedValueObject")]
        public IList<TradeGroupsSavedValueObject> TradeGroupsSavedValueObjects
        {
            get { return GetList<TradeGroupsSavedValueObject>("TradeGroupsSavedValueObjects"); }
        }

        [Association("TradeGroupObject-TradeGroupToTradeGroupsSavedValueLinkObjects"), Aggregated]
        public IList<TradeGroupToTradeGroupsSavedValueLinkObject> TradeGroupToTradeGroupsSavedValueLinkObjects
        {
            get
            {
                return GetList<TradeGroupToTradeGroupsSavedValueLinkObject>(
                    "TradeGroupToTradeGroupsSavedValueLinkObjects");
            }
        }

        /// <summary>
        /// Group names are unique per user, so changing UserObject can collide with a group of the
        /// same Name that the new owner already has.
        /// </summary>
        [Association("UserObject-TradeGroupObjects")]
        public UserObject UserObject
        {
            get { return m_UserObject; }
            set { SetPropertyValue("UserObject", ref m_UserObject, value); }
        }

        [Association("CurrencyObject-TradeGroupObjects")]
        public CurrencyObject CurrencyObject
        {
            get { return m_CurrencyObject; }
            set { SetPropertyValue("CurrencyObject", ref m_CurrencyObject, value); }
        }

        /// <summary>
        /// Composite unique index on (Name, UserObject): two users may each own a group called
        /// "Core", but one user cannot own two. Names are limited to 64 characters.
        /// </summary>
        [Indexed("UserObject", Unique = true), Size(64)]
        public string Name
        {
            get { return m_Name; }
            set { SetPropertyValue("Name", ref m_Name, value); }
        }

        [Size(2048)]
        public string Description
        {
            get { return m_Description; }
            set { SetPropertyValue("Description", ref m_Description, value); }
        }

        /// <summary>
        /// Like the other setters, SetPropertyValue records the change so the unit of work will
        /// persist it.
        /// </summary>
        public TradeGroupStatusType Status
        {
            get { return m_Status; }
            set { SetPropertyValue("Status", ref m_Status, value); }
        }
    }
}
