namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Object ot hold a static Currency value used for a testing the saved value.
    /// </summary>
    public sealed class CurrencyTestingValueObject : TestingValueObject, ITestingValueSource
    {
        public CurrencyTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CurrencyTestingValueObject> typeSafeCurrencyTestingValueObjectId;
        private CurrencyObject value;

        #region Private Methods

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #endregion

        /// <summary>
        /// The id is converted on first access and then cached for the life of this instance.
        /// </summary>
        [NonPersistent]
        public ModelKey<CurrencyTestingValueObject> TypeSafeCurrencyTestingValueObjectID => this.typeSafeCurrencyTestingValueObjectId ??= (ModelKey<CurrencyTestingValueObject>)this;

        /// <summary>
        /// The Currency value to test with.
        /// </summary>
        [Association("CurrencyObject-CurrencyTestingValueObjects")]
        [ExplicitLoading]
        public CurrencyObject Value
        {
            get => this.value;
            set => SetPropertyValue(nameof(this.Value), ref this.value, value);
        }

        /// <summary>
        /// Get the Currency object value as an object reference.
        /// </summary>
        public override object ValueAsObject => this.Value.TypeSafeCurrencyObjectID;
    }
}
