/*
 * Persists, through XPO, one saved choice of a ticker for a formula ticker parameter. Each row
 * belongs to a TickerParameterObject and points at the chosen TickerBaseObject. Generic code reads
 * the choice through ValueAsObject, which returns the ticker entity itself, while
 * TypeSafeTickerSavedValueObjectID gives a typed key for this row.
 */
using DevExpress.Xpo;
using System;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Formula Ticker Saved Value
    /// </summary>
    public sealed class TickerSavedValueObject : SavedValueObject
    {
        /// <summary>
        /// XPO creates and loads instances inside the given unit of work, which tracks their
        /// changes until commit.
        /// </summary>
        public TickerSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TickerSavedValueObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TickerSavedValueObject> TypeSafeTickerSavedValueObjectID
        {
            get
            {
                // The key is built lazily from this object on first read through an implicit
                // conversion to ModelKey, then cached in the field for later reads.
                if (m_TypeSafeTickerSavedValueObjectID == null)
                    m_TypeSafeTickerSavedValueObjectID = this;

                return m_TypeSafeTickerSavedValueObjectID;
            }
        }

        /// <summary>
        /// Ticker Parameter Object.
        /// </summary>
        [ExplicitLoading]
        [Association("TickerParameterObject-TickerSavedValueObjects")]
        public TickerParameterObject TickerParameterObject
        {
            get { return m_TickerParameterObject; }
            set
            {
                // SetPropertyValue stores the value and reports the change to XPO, so the unit of
                // work records it for saving.
                this.SetPropertyValue("TickerParameterObject", ref m_TickerParameterObject, value);
            }
        }

        /// <summary>
        /// Value as Object (for AccessorObject)
        /// </summary>
        public override object ValueAsObject
        {
            // Returns the entity, not its key; the testing value types in this namespace return a
            // key instead.
            get { return Value; }
        }

        /// <summary>
        /// Value
        /// </summary>
        [Association("TickerBaseObject-TickerSavedValueObjects")]
        public new TickerBaseObject Value
        {
            get { return m_Value; }
            set { this.SetPropertyValue("Value", ref m_Value, value); }
        }

        ModelKey<TickerSavedValueObject> m_TypeSafeTickerSavedValueObjectID;
        TickerParameterObject m_TickerParameterObject;
        /// <summary>
        /// Declared with new so this class keeps its own TickerBaseObject-typed field beside any
        /// inherited m_Value.
        /// </summary>
        new TickerBaseObject m_Value;


    }
}
