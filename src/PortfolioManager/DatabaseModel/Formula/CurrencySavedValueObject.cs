namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Object to hold multiple Saved Currency values.
    /// </summary>
    public sealed class CurrencySavedValueObject : SavedValueObject
    {
        public CurrencySavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CurrencySavedValueObject> typeSafeCurrencySavedValueObjectId;
        private CurrencyParameterObject currencyParameterObject;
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
        public ModelKey<CurrencySavedValueObject> TypeSafeCurrencySavedValueObjectID => this.typeSafeCurrencySavedValueObjectId ??= (ModelKey<CurrencySavedValueObject>)this;

        /// <summary>
        /// Currency pool of values.
        /// </summary>
        [Association("CurrencyParameterObject-CurrencySavedValueObjects")]
        [ExplicitLoading]
        public CurrencyParameterObject CurrencyParameterObject
        {
            get => this.currencyParameterObject;
            set => SetPropertyValue(nameof(this.CurrencyParameterObject), ref this.currencyParameterObject, value);
        }

        /// <summary>
        /// The actual CurrencyObject this saved value represents. 
        /// </summary>
        [Association("CurrencyObject-CurrencySavedValueObjects")]
        public CurrencyObject Value
        {
            get => this.value;
            set => this.SetPropertyValue(nameof(this.Value), ref this.value, value);
        }

        /// <summary>
        /// Return a generic object reference of the saved value (same as <see cref="Value"/>).
        /// </summary>
        public override object ValueAsObject => this.Value;
    }
}
