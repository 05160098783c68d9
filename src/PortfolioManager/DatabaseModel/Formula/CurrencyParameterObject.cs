namespace PortfolioManager.DatabaseModel.Formula
{
    using System.Collections.Generic;
    using DevExpress.Xpo;

    /// <summary>
    /// Parameter class for holding a single Currency value.
    /// </summary>
    public sealed class CurrencyParameterObject : ParameterObject
    {
        public CurrencyParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CurrencyParameterObject> typeSafeCurrencyParameterObjectId;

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
        public ModelKey<CurrencyParameterObject> TypeSafeCurrencyParameterObjectID => this.typeSafeCurrencyParameterObjectId ??= (ModelKey<CurrencyParameterObject>)this;


        /// <summary>
        /// Default value for this Currency
        /// </summary>
        [NonPersistent]
        public ModelKey<CurrencyObject> DefaultValue => (ModelKey<CurrencyObject>)SharedInstanceHolder.GetInstance();

        /// <summary>
        /// Saved values for a collection of Currencys
        /// </summary>
        [Association("CurrencyParameterObject-CurrencySavedValueObjects")]
        [Aggregated]
        public IList<CurrencySavedValueObject> CurrencySavedValueObjects => this.GetList<CurrencySavedValueObject>(StringResolver.GetString(-997507070));

        /// <summary>
        /// Get the default value as an object.
        /// </summary>
        public override object DefaultValueAsObject => this.DefaultValue;
    }
}
