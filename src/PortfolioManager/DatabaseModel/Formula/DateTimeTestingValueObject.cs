/*
 * Holds a single DateTime result as an XPO object, without any link to a parameter. Its Value goes
 * through UtcDateTimeConverter when stored. ValueAsObject exposes that Value boxed for code
 * written against TestingValueObject, and a cached ModelKey provides a typed identifier.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using System;

    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;

    /// <summary>
    /// Represents a resulting value of DateTimeParameter.
    /// </summary>
    public sealed class DateTimeTestingValueObject : TestingValueObject
    {
        public DateTimeTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DateTimeTestingValueObject> id;
        private DateTime _Value;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DateTimeTestingValueObject> TypeSafeDateTimeTestingValueObjectID
        {
            get
            {
                // The object cast forces a reference check that no overloaded == can change; the
                // conversion from this runs once and its result is reused.
                if ((object)id == null)
                {
                    id = (ModelKey<DateTimeTestingValueObject>)this;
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
                // Boxes the DateTime into a new object on each call.
                return Value;
            }
        }

        /// <summary>
        /// Result of the computation.
        /// </summary>
        [ValueConverter(typeof(UtcDateTimeConverter))]
        public DateTime Value
        {
            get { return _Value; }
            // Goes through SetPropertyValue so the unit of work records the change.
            set { base.SetPropertyValue(nameof(Value), ref _Value, value); }
        }
    }
}
