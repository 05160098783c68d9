namespace PortfolioManager.DatabaseModel.Formula
{
    using System.Collections.Generic;
    using DevExpress.Xpo;

    /// <summary>
    /// Parameter class for holding a single Account value.
    /// </summary>
    public sealed class AccountParameterObject : ParameterObject
    {
        public AccountParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<AccountParameterObject> typeSafeAccountParameterObjectId;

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
        public ModelKey<AccountParameterObject> TypeSafeAccountParameterObjectID => this.typeSafeAccountParameterObjectId ??= (ModelKey<AccountParameterObject>)this;

        /// <summary>
        /// Default value for this account
        /// </summary>
        [NonPersistent]
        public ModelKey<AccountObject> DefaultValue => (ModelKey<AccountObject>)SharedInstanceHolder.GetInstance();

        /// <summary>
        /// Saved values for a collection of accounts
        /// </summary>
        [Association("AccountParameterObject-AccountSavedValueObjects")]
        [Aggregated]
        public IList<AccountSavedValueObject> AccountSavedValueObjects => this.GetList<AccountSavedValueObject>(StringResolver.GetString(-997508806));

        /// <summary>
        /// Get the default value as an object.
        /// </summary>
        public override object DefaultValueAsObject => this.DefaultValue;
    }
}
