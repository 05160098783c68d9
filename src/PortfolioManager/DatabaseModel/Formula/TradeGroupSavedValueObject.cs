/*
 * Persists, through XPO, one saved trade group choice for a formula trade group parameter. Each
 * row belongs to a TradeGroupParameterObject, which lists it in its aggregated
 * TradeGroupSavedValueObjects collection so the row is removed with its parameter. Each row also
 * points at the chosen TradeGroupObject. ValueAsObject gives generic code the trade group entity
 * itself.
 */
using DevExpress.Xpo;
using System;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Formula Trade Group Saved Value
    /// </summary>
    public sealed class TradeGroupSavedValueObject : SavedValueObject
    {
        public TradeGroupSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TradeGroupSavedValueObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupSavedValueObject> TypeSafeTradeGroupSavedValueObjectID
        {
            get
            {
                // The first read converts this object to its typed key and caches it; later reads
                // return the cached key.
                if (m_TypeSafeTradeGroupSavedValueObjectID == null)
                    m_TypeSafeTradeGroupSavedValueObjectID = this;

                return m_TypeSafeTradeGroupSavedValueObjectID;
            }
        }

        /// <summary>
        /// Trade Group Parameter Object.
        /// </summary>
        [ExplicitLoading]
        [Association("TradeGroupParameterObject-TradeGroupSavedValueObjects")]
        public TradeGroupParameterObject TradeGroupParameterObject
        {
            get { return m_TradeGroupParameterObject; }
            set
            {
                // Setting the parent moves this row between parameters'
                // TradeGroupSavedValueObjects collections, since both sides share one association
                // name.
                this.SetPropertyValue("TradeGroupParameterObject", ref m_TradeGroupParameterObject, value);
            }
        }

        /// <summary>
        /// Value as Object (for AccessorObject)
        /// </summary>
        public override object ValueAsObject
        {
            // Returns the TradeGroupObject itself, or null when no group is chosen.
            get { return Value; }
        }

        /// <summary>
        /// Value
        /// </summary>
        [Association("TradeGroupObject-TradeGroupSavedValueObjects")]
        public new TradeGroupObject Value
        {
            get { return m_Value; }
            set { this.SetPropertyValue("Value", ref m_Value, value); }
        }

        ModelKey<TradeGroupSavedValueObject> m_TypeSafeTradeGroupSavedValueObjectID;
        TradeGroupParameterObject m_TradeGroupParameterObject;
        new TradeGroupObject m_Value;


    }
}
