namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Represents a Saved value for a Bool typed parameter.
    /// <seealso cref="SavedValueObject"/>
    /// </summary>
    public sealed class BoolSavedValueObject : SavedValueObject
    {
        public BoolSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<BoolSavedValueObject> typeSafeBoolSavedValueObjectId;
        private BoolParameterObject boolParameterObject;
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
        public ModelKey<BoolSavedValueObject> TypeSafeBoolSavedValueObjectID => this.typeSafeBoolSavedValueObjectId ??= (ModelKey<BoolSavedValueObject>)this;

        /// <summary>
        /// The associated bool parameter object.
        /// </summary>
        [Association("BoolParameterObject-BoolSavedValueObjects")]
        public BoolParameterObject BoolParameterObject
        {
            get => this.boolParameterObject;
            set => this.SetPropertyValue(nameof(this.BoolParameterObject), ref this.boolParameterObject, value);
        }

        /// <summary>
        /// The actual bool value this saved value represents.
        /// </summary>
        public bool Value
        {
            get => this.value;
            set => SetPropertyValue(nameof(Value), ref this.value, value);
        }

        /// <summary>
        /// Return a generic object representation of the <see cref="Value"/>.
        /// </summary>
        public override object ValueAsObject => this.Value;
    }
}
