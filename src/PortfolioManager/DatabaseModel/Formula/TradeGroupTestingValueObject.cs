/*
 * Persists, through XPO, a trade group used as a testing value, with no parent parameter. It
 * refers to one TradeGroupObject, fetched in the same query because of ExplicitLoading, and gives
 * generic code that group's type-safe key instead of the entity.
 */
using DevExpress.Xpo;
using System;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Trade Group Testing Value
    /// </summary>
    public sealed class TradeGroupTestingValueObject : TestingValueObject
    {
        public TradeGroupTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TradeGroupTestingValueObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupTestingValueObject> TypeSafeTradeGroupTestingValueObjectID
        {
            get
            {
                // Lazily converts this object to its typed key once and caches it.
                if (m_TypeSafeTradeGroupTestingValueObjectID == null)
                    m_TypeSafeTradeGroupTestingValueObjectID = this;

                return m_TypeSafeTradeGroupTestingValueObjectID;
            }
        }

        /// <summary>
        /// Value as Object (for AccessorObject)
        /// </summary>
        public override object ValueAsObject
        {
            // Value must be assigned before this is read; a null Value makes the getter throw
            // NullReferenceException.
            get { return Value.TypeSafeTradeGroupObjectID; }
        }

        /// <summary>
        /// Value
        /// </summary>
        [ExplicitLoading]
        [Association("TradeGroupObject-TradeGroupTestingValueObjects")]
        public new TradeGroupObject Value
        {
            get { return m_Value; }
            set { this.SetPropertyValue("Value", ref m_Value, value); }
        }

        // Type Safe Object ID.
        ModelKey<TradeGroupTestingValueObject> m_TypeSafeTradeGroupTestingValueObjectID;
        /// <summary>
        /// Hides any inherited m_Value with a TradeGroupObject-typed field.
        /// </summary>
        new TradeGroupObject m_Value;
    }
}
