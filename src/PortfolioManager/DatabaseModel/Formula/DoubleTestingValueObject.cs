/*
 * Holds a single double result as an XPO object, with no parameter reference. ValueAsObject
 * exposes Value boxed for code written against TestingValueObject, and a cached ModelKey gives a
 * typed identifier.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Represents a resulting value of DoubleParameter.
    /// </summary>
    public sealed class DoubleTestingValueObject : TestingValueObject
    {
        public DoubleTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DoubleTestingValueObject> id;
        private double _Value;

        public override void AfterConstruction()
        {
            // Runs only for newly created objects and adds nothing beyond the base initialization.
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DoubleTestingValueObject> TypeSafeDoubleTestingValueObjectID
        {
            get
            {
                // The object cast avoids any overloaded ==; the key is converted from this object
                // once and then reused.
                if ((object)id == null)
                {
                    id = (ModelKey<DoubleTestingValueObject>)this;
                }
                return id;
            }
        }

        /// <summary>
        /// returns parameter value
        /// </summary>
        public override object ValueAsObject
        {
            get
            {
                // Boxes the double on each call.
                return Value;
            }
        }

        /// <summary>
        /// Result of the computation.
        /// </summary>
        public double Value
        {
            // The setter routes through SetPropertyValue so the unit of work tracks the change.
            get { return _Value; }
            set { base.SetPropertyValue(nameof(Value), ref _Value, value); }
        }
    }
}
