/*
 * Persists, through XPO, one saved set of trade group unions for a
 * TradeGroupUnionsParameterObject. Membership is stored as
 * TradeGroupUnionToTradeGroupUnionsSavedValueLinkObject rows in an aggregated collection, so the
 * links are removed when this object is deleted. Value presents the same members as a plain list
 * of TradeGroupUnionObject, and ValueAsObject hands that list to generic code.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// TradeGroupUnions Saved Value
    /// </summary>
    public sealed class TradeGroupUnionsSavedValueObject : SavedValueObject
    {
        public TradeGroupUnionsSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TradeGroupUnionsSavedValueObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupUnionsSavedValueObject> TypeSafeTradeGroupUnionsSavedValueObjectID
        {
            get
            {
                // On first read this object is converted to its typed key, which is then cached.
                if (m_TypeSafeTradeGroupUnionsSavedValueObjectID == null)
                    m_TypeSafeTradeGroupUnionsSavedValueObjectID = this;

                return m_TypeSafeTradeGroupUnionsSavedValueObjectID;
            }
        }

        /// <summary>
        /// TradeGroupUnionsParameterObject property.
        /// </summary>
        [ExplicitLoading]
        [Association("TradeGroupUnionsParameterObject-TradeGroupUnionsSavedValueObjects")]
        public TradeGroupUnionsParameterObject TradeGroupUnionsParameterObject
        {
            get { return m_TradeGroupUnionsParameterObject; }
            set
            {
                // SetPropertyValue records the new parent so XPO can keep the parameter's
                // saved-value collection in step.
                this.SetPropertyValue("TradeGroupUnionsParameterObject", ref m_TradeGroupUnionsParameterObject, value);
            }
        }

        /// <summary>
        /// Value as Object (for AccessorObject)
        /// </summary>
        public override object ValueAsObject
        {
            get { return Value; }
        }

        /// <summary>
        /// Value
        /// </summary>
        [ManyToManyAlias("TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects", "TradeGroupUnionObject")]
        public new IList<TradeGroupUnionObject> Value
        {
            // ManyToManyAlias makes XPO build this list from the link rows, reading each row's
            // TradeGroupUnionObject end, so no separate column stores it.
            get { return GetList<TradeGroupUnionObject>("Value"); }
            set
            {
                // The setter keeps the live alias list and passes it with the incoming list to
                // ListExtensions.SyncByOid rather than replacing the collection.
                ListExtensions.SyncByOid(Value, value);
            }
        }

        /// <summary>
        /// Member List
        /// </summary>
        [Association("TradeGroupUnionsSavedValueObject-TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects")]
        [Aggregated]
        public IList<TradeGroupUnionToTradeGroupUnionsSavedValueLinkObject> TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects
        {
            get { return GetList<TradeGroupUnionToTradeGroupUnionsSavedValueLinkObject>("TradeGroupUnionToTradeGroupUnionsSavedValueLinkObjects"); }
        }

        ModelKey<TradeGroupUnionsSavedValueObject> m_TypeSafeTradeGroupUnionsSavedValueObjectID;
        TradeGroupUnionsParameterObject m_TradeGroupUnionsParameterObject;
    }
}
