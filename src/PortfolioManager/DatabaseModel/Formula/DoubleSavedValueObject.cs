namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Represents a resulting value of DoubleParameter, it defines checkpoint in computation flow on which it was computed along with resulting value.
    /// </summary>
    public sealed class DoubleSavedValueObject : SavedValueObject
    {
        public DoubleSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DoubleSavedValueObject> id;
        private DoubleParameterObject _DoubleParameterObject;
        private double _Value;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DoubleSavedValueObject> TypeSafeDoubleSavedValueObjectID
        {
            get
            {
                // The cast to object forces a reference null check, so any equality operator
                // defined on TypeSafeId is not used here.
                if ((object)id == null)
                {
                    id = (ModelKey<DoubleSavedValueObject>)this;
                }
                return id;
            }
        }

        /// <summary>
        /// The name must match the one on DoubleParameterObject's collection; XPO pairs both ends
        /// of the link by this string.
        /// </summary>
        [Association("DoubleParameterObject-DoubleSavedValueObjects")]
        public DoubleParameterObject DoubleParameterObject
        {
            get { return _DoubleParameterObject; }
            set { base.SetPropertyValue<DoubleParameterObject>(nameof(DoubleParameterObject), ref _DoubleParameterObject, value); }
        }


        /// <summary>
        /// returns parameter value
        /// </summary>
        public override object ValueAsObject
        {
            get
            {
                // The double is boxed here, so callers get a new object and must unbox it as
                // double, not decimal.
                return Value;
            }
        }

        /// <summary>
        /// Result of the computation.
        /// </summary>
        public double Value
        {
            get { return _Value; }
            set { base.SetPropertyValue(nameof(Value), ref _Value, value); }
        }
    }
}
