/*
 * Persists, through XPO, one saved trade group union choice for a formula parameter. Each row
 * belongs to a TradeGroupUnionParameterObject, whose aggregated TradeGroupUnionSavedValueObjects
 * collection owns it and deletes it with the parameter. Each row refers to a single
 * TradeGroupUnionObject. ValueAsObject returns the chosen union itself to generic code, not its
 * key.
 */
using DevExpress.Xpo;
using System;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Formula Trade Group Union Saved Value
    /// </summary>
    public sealed class TradeGroupUnionSavedValueObject : SavedValueObject
    {
        public TradeGroupUnionSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TradeGroupUnionSavedValueObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupUnionSavedValueObject> TypeSafeTradeGroupUnionSavedValueObjectID
        {
            get
            {
                // The typed key is derived from this object once, on first access, and kept for
                // later reads.
                if (m_TypeSafeTradeGroupUnionSavedValueObjectID == null)
                    m_TypeSafeTradeGroupUnionSavedValueObjectID = this;

                return m_TypeSafeTradeGroupUnionSavedValueObjectID;
            }
        }

        /// <summary>
        /// Trade Group Union Parameter Object.
        /// </summary>
        [ExplicitLoading]
        [Association("TradeGroupUnionParameterObject-TradeGroupUnionSavedValueObjects")]
        public TradeGroupUnionParameterObject TradeGroupUnionParameterObject
        {
            get { return m_TradeGroupUnionParameterObject; }
            set
            {
                // Reassigning the parent through SetPropertyValue lets XPO update both sides of
                // the association; ExplicitLoading only affects how the parent is fetched.
                this.SetPropertyValue("TradeGroupUnionParameterObject", ref m_TradeGroupUnionParameterObject, value);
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
        [Association("TradeGroupUnionObject-TradeGroupUnionSavedValueObjects")]
        public new TradeGroupUnionObject Value
        {
            get { return m_Value; }
            // Holds one union; the plural TradeGroupUnionsSavedValueObject keeps several through
            // link rows.
            set { this.SetPropertyValue("Value", ref m_Value, value); }
        }

        ModelKey<TradeGroupUnionSavedValueObject> m_TypeSafeTradeGroupUnionSavedValueObjectID;
        TradeGroupUnionParameterObject m_TradeGroupUnionParameterObject;
        new TradeGroupUnionObject m_Value;


    }
}
