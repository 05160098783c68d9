/*
 * Persists a named union of trade groups owned by a user, with a currency and a status, using
 * DevExpress XPO. Member groups are tracked through link rows and exposed through a many-to-many
 * alias, which also has a setter that reconciles the members. The open trades of a union are not
 * stored. They are computed by a query that follows trade-to-group links and then group-to-union
 * links back to this union. A new union starts Open.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel
{
    public class TradeGroupUnionObject : ModelObjectBase
    {
        public TradeGroupUnionObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Reused after the first read of TypeSafeTradeGroupUnionObjectID.
        /// </summary>
        private ModelKey<TradeGroupUnionObject> m_TypeSafeTradeGroupUnionObjectID;

        /// <summary>
        /// Query result cached on first access of OpenTradeBaseObjects and kept for the life of
        /// this object.
        /// </summary>
        private XPCollection<OpenTradeBaseObject> m_OpenTradeBaseObjects;
        private UserObject m_UserObject;
        private CurrencyObject m_CurrencyObject;
        private string m_Name;
        private string m_Description;
        private TradeGroupUnionStatusType m_Status;

        /// <summary>
        /// Runs only for new objects, so stored unions keep their saved Status.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            Status = TradeGroupUnionStatusType.Open;
        }

        [NonPersistent] public ModelKey<TradeGroupUnionObject> TypeSafeTradeGroupUnionObjectID
        {
            get
            {
                if (m_TypeSafeTradeGroupUnionObjectID == null)
                    m_TypeSafeTradeGroupUnionObjectID = this;

                return m_TypeSafeTradeGroupUnionObjectID;
            }
        }

        [Association("TradeGroupUnionObject-TradeGroupUnionSavedValueObjects"), Aggregated]
        public IList<TradeGroupUnionSavedValueObject> TradeGroupUnionSavedValueObjects
        {
            get { return GetList<TradeGroupUnionSavedValueObject>("TradeGroupUnionSavedValueObjects"); }
        }

        [ManyToManyAlias("TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects", "TradeGroupUnionsSavedValueObject")]
        public IList<TradeGroupUnionsSavedValueObject> TradeGroupUnionsSavedValueObjects
        {
            get { return GetList<TradeGroupUnionsSavedValueObject>("TradeGroupUnionsSavedValueObjects"); }
        }

        [Association("TradeGroupUnionObject-TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects"), Aggregated]
        public IList<TradeGroupUnionToTradeGroupUnionsSavedValueLinkObject>
            TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects
        {
            get
            {
                return GetList<TradeGroupUnionToTradeGroupUnionsSavedValueLinkObject>(
                    "TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects");
            }
        }

        /// <summary>
        /// Member groups, resolved through the TradeGroupObject end of each union link row.
        /// </summary>
        [ManyToManyAlias("TradeGroupUnionToTradeGroupLinkObjects", "TradeGroupObject")]
        public IList<TradeGroupObject> TradeGroupObjects
        {
            get { return GetList<TradeGroupObject>("TradeGroupObjects"); }
            // The setter does not swap out the list. It hands the live alias list and the incoming
            // list to ListExtensions.SyncByOid.
            set { ListExtensions.SyncByOid(TradeGroupObjects, value); }
        }

        /// <summary>
        /// Deleting the union deletes its link rows but not the member groups.
        /// </summary>
        [Association("TradeGroupUnionObject-TradeGroupUnionToTradeGroupLinkObjects"), Aggregated]
        public IList<TradeGroupUnionToTradeGroupLinkObject> TradeGroupUnionToTradeGroupLinkObjects
        {
            get { return GetList<TradeGroupUnionToTradeGroupLinkObject>("TradeGroupUnionToTradeGroupLinkObjects"); }
        }

        /// <summary>
        /// Trades of every member group. Nothing is stored for the union itself, so there is no
        /// association attribute here.
        /// </summary>
        public IList<OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get
            {
                // Built once, bound to this object's Session.
                if (m_OpenTradeBaseObjects == null)
                    m_OpenTradeBaseObjects =
                        new XPCollection<OpenTradeBaseObject>(Session,
                            CriteriaOperator.Parse(
                                "[TradeGroupToOpenTradeLinkObjects][[TradeGroupObject.TradeGroupUnionToTradeGroupLinkObjects][TradeGroupUnionObject = ?]]"
                                , this));

                return m_OpenTradeBaseObjects;
            }
        }

        /// <summary>
        /// Names are unique per user, so moving a union to another user can collide with a union of
        /// the same Name that user already has.
        /// </summary>
        [Association("UserObject-TradeGroupUnionObjects")]
        public UserObject UserObject
        {
            get { return m_UserObject; }
            set { SetPropertyValue("UserObject", ref m_UserObject, value); }
        }

        [Association("CurrencyObject-TradeGroupUnionObjects")]
        public CurrencyObject CurrencyObject
        {
            get { return m_CurrencyObject; }
            set { SetPropertyValue("CurrencyObject", ref m_CurrencyObject, value); }
        }

        /// <summary>
        /// Composite unique index on (Name, UserObject), at most 64 characters. It covers unions
        /// only and is separate from the index on group names.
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

        public TradeGroupUnionStatusType Status
        {
            get { return m_Status; }
            set { SetPropertyValue("Status", ref m_Status, value); }
        }
    }
}
