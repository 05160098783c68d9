namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Object ot hold a static Bool value used for a testing the saved value.
    /// </summary>
    public sealed class BoolTestingValueObject : TestingValueObject
    {
        public BoolTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<BoolTestingValueObject> typeSafeBoolTestingValueObjectId;
        private bool value;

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
        public ModelKey<BoolTestingValueObject> TypeSafeBoolTestingValueObjectID => this.typeSafeBoolTestingValueObjectId ??= (ModelKey<BoolTestingValueObject>)this;

        /// <summary>
        /// The value to test with.
        /// </summary>
        public bool Value
        {
            get => this.value;
            set => SetPropertyValue(nameof(this.Value), ref this.value, value);
        }

        /// <summary>
        /// Get the bool testing object as an object.
        /// </summary>
        public override object ValueAsObject => this.Value;
    }
}
