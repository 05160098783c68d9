/*
 * Stores one DateTime computation result for a DateTime parameter as an XPO persistent object tied
 * to a UnitOfWork. It is the child end of an association with DateTimeParameterObject. Its Value
 * is stored through UtcDateTimeConverter. ValueAsObject hands the same value, boxed, to code that
 * works only with SavedValueObject. A lazily built ModelKey gives callers a typed identifier.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using System;

    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;

    /// <summary>
    /// Represents a resulting value of DateTimeParameter, it defines checkpoint in computation flow on which it was computed along with resulting value.
    /// </summary>
    public sealed class DateTimeSavedValueObject : SavedValueObject
    {
        public DateTimeSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DateTimeSavedValueObject> id;
        private DateTimeParameterObject _DateTimeParameterObject;
        private DateTime _Value;

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not ones loaded from
        /// storage; here it only runs the base initialization.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DateTimeSavedValueObject> TypeSafeDateTimeSavedValueObjectID
        {
            get
            {
                // Casting to object makes this a plain reference null test, bypassing any ==
                // operator ModelKey defines. The key is converted from this object once and then
                // cached in the field.
                if ((object)id == null)
                {
                    id = (ModelKey<DateTimeSavedValueObject>)this;
                }
                return id;
            }
        }

        /// <summary>
        /// XPO links this reference to the collection end that carries the same association name.
        /// </summary>
        [Association("DateTimeParameterObject-DateTimeSavedValueObjects")]
        public DateTimeParameterObject DateTimeParameterObject
        {
            get { return _DateTimeParameterObject; }
            // SetPropertyValue assigns the field and raises the change notification the unit of
            // work relies on; writing the field directly would leave the edit untracked and
            // unsaved.
            set { base.SetPropertyValue<DateTimeParameterObject>(nameof(DateTimeParameterObject), ref _DateTimeParameterObject, value); }
        }

        /// <summary>
        /// returns parameter value
        /// </summary>
        public override object ValueAsObject
        {
            get
            {
                return Value;
            }
        }

        /// <summary>
        /// Result of the computation.
        /// </summary>
        [ValueConverter(typeof(UtcDateTimeConverter))]
        public DateTime Value
        {
            // Values pass through UtcDateTimeConverter on the way to and from the database, so the
            // stored form is whatever that converter produces.
            get { return _Value; }
            set { base.SetPropertyValue(nameof(Value), ref _Value, value); }
        }
    }
}
