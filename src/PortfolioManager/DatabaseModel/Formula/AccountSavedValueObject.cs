namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Object to hold multiple Saved Account values.
    /// </summary>
    public sealed class AccountSavedValueObject : SavedValueObject
    {
        public AccountSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<AccountSavedValueObject> typeSafeAccountSavedValueObjectId;
        private AccountParameterObject accountParameterObject;
        private AccountObject value;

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
        public ModelKey<AccountSavedValueObject> TypeSafeAccountSavedValueObjectID => this.typeSafeAccountSavedValueObjectId ??= (ModelKey<AccountSavedValueObject>)this;

        /// <summary>
        /// Account pool of values.
        /// </summary>
        [Association("AccountParameterObject-AccountSavedValueObjects")]
        [ExplicitLoading]
        public AccountParameterObject AccountParameterObject
        {
            get => this.accountParameterObject;
            set => SetPropertyValue(nameof(this.AccountParameterObject), ref this.accountParameterObject, value);
        }

        /// <summary>
        /// The actual AccountObject this saved value represents. 
        /// </summary>
        [Association("AccountObject-AccountSavedValueObjects")]
        public AccountObject Value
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
