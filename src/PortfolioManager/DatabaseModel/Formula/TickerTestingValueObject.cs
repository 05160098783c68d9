/*
 * Persists, through XPO, a ticker used as a testing value. It holds a TickerBaseObject reference,
 * loaded together with this row because of ExplicitLoading, and gives generic code that ticker's
 * type-safe key rather than the entity.
 */
using DevExpress.Xpo;
using System;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Ticker Testing Value
    /// </summary>
    public sealed class TickerTestingValueObject : TestingValueObject
    {
        public TickerTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TickerTestingValueObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TickerTestingValueObject> TypeSafeTickerTestingValueObjectID
        {
            get
            {
                // Built lazily from this object on first read and reused afterwards.
                if (m_TypeSafeTickerTestingValueObjectID == null)
                    m_TypeSafeTickerTestingValueObjectID = this;

                return m_TypeSafeTickerTestingValueObjectID;
            }
        }

        /// <summary>
        /// Value as Object (for AccessorObject)
        /// </summary>
        public override object ValueAsObject
        {
            // Requires Value to be set: with a null Value this getter throws
            // NullReferenceException.
            get { return Value.TypeSafeTickerBaseObjectID; }
        }

        /// <summary>
        /// Value
        /// </summary>
        [ExplicitLoading]
        [Association("TickerBaseObject-TickerTestingValueObjects")]
        public new TickerBaseObject Value
        {
            get { return m_Value; }
            // SetPropertyValue records the new ticker in the unit of work so it is written on
            // commit.
            set { this.SetPropertyValue("Value", ref m_Value, value); }
        }

        // Type Safe Object ID.
        ModelKey<TickerTestingValueObject> m_TypeSafeTickerTestingValueObjectID;
        new TickerBaseObject m_Value;
    }
}
