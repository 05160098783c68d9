namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Object ot hold a static Account value used for a testing the saved value.
    /// </summary>
    public sealed class AccountTestingValueObject : TestingValueObject
    {
        public AccountTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<AccountTestingValueObject> typeSafeAccountTestingValueObjectId;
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
        public ModelKey<AccountTestingValueObject> TypeSafeAccountTestingValueObjectID => this.typeSafeAccountTestingValueObjectId ??= (ModelKey<AccountTestingValueObject>)this;

        /// <summary>
        /// The account value to test with.
        /// </summary>
        [Association("AccountObject-AccountTestingValueObjects")]
        [ExplicitLoading]
        public AccountObject Value
        {
            get => this.value;
            set => SetPropertyValue(nameof(this.Value), ref this.value, value);
        }

        /// <summary>
        /// Get the account object value as an object reference.
        /// </summary>
        public override object ValueAsObject => this.Value.TypeSafeAccountObjectID;
    }
}
