namespace PortfolioManager.DatabaseModel.Formula
{
    using System.Collections.Generic;
    using DevExpress.Xpo;

    /// <summary>
    /// Represents a bool type parameter.
    /// </summary>
    public sealed class BoolParameterObject : ParameterObject
    {
        public BoolParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<BoolParameterObject> typeSafeBoolParameterObjectId;
        private bool defaultValue;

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
        public ModelKey<BoolParameterObject> TypeSafeBoolParameterObjectID => this.typeSafeBoolParameterObjectId ??= (ModelKey<BoolParameterObject>)this;

        /// <summary>
        /// A bool default value.
        /// </summary>
        public bool DefaultValue
        {
            get => this.defaultValue;
            set => SetPropertyValue(nameof(this.DefaultValue), ref this.defaultValue, value);
        }

        /// <summary>
        /// All the saved values for this parameter.
        /// </summary>
        [Association("BoolParameterObject-BoolSavedValueObjects")]
        [Aggregated]
        public IList<BoolSavedValueObject> BoolSavedValueObjects => this.GetList<BoolSavedValueObject>(StringResolver.GetString(-997505208));

        /// <summary>
        /// Get the default value of the parameter as an object.
        /// </summary>
        public override object DefaultValueAsObject => this.DefaultValue;
    }
}
