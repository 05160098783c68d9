/*
 * Stores one decimal result for a DecimalParameterObject, with precision fixed at decimal(18, 6).
 * It is the reference end of the association whose collection end is
 * DecimalParameterObject.DecimalSavedValueObjects. ValueAsObject exposes the value, boxed, to code
 * that works with SavedValueObject, and a cached ModelKey gives a typed identifier.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Represents a resulting value of DecimalParameter, it defines checkpoint in computation flow on which it was computed along with resulting value.
    /// </summary>
    public sealed class DecimalSavedValueObject : SavedValueObject
    {
        public DecimalSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DecimalSavedValueObject> id;
        private DecimalParameterObject _DecimalParameterObject;
        private decimal _Value;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DecimalSavedValueObject> TypeSafeDecimalSavedValueObjectID
        {
            get
            {
                if ((object)id == null)
                {
                    // Built once from this object by explicit conversion, then returned from the
                    // field on later reads.
                    id = (ModelKey<DecimalSavedValueObject>)this;
                }
                return id;
            }
        }

        /// <summary>
        /// Setting this reference makes XPO add the object to that parameter's
        /// DecimalSavedValueObjects list; clearing it removes the object from the list.
        /// </summary>
        [Association("DecimalParameterObject-DecimalSavedValueObjects")]
        public DecimalParameterObject DecimalParameterObject
        {
            get { return _DecimalParameterObject; }
            set { base.SetPropertyValue<DecimalParameterObject>(nameof(DecimalParameterObject), ref _DecimalParameterObject, value); }
        }


        /// <summary>
        /// returns parameter value
        /// </summary>
        public override object ValueAsObject
        {
            get
            {
                // Boxes the decimal so base-class code can read it.
                return Value;
            }
        }

        /// <summary>
        /// Result of the computation.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal Value
        {
            // Values beyond six fractional digits, such as 0.1234567, cannot be stored exactly in
            // the decimal(18, 6) column.
            get { return _Value; }
            set { base.SetPropertyValue(nameof(Value), ref _Value, value); }
        }
    }
}
