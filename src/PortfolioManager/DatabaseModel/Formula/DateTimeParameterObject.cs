namespace PortfolioManager.DatabaseModel.Formula
{
    using System;
    using System.Collections.Generic;
    using DevExpress.Xpo;

    /// <summary>
    /// Represents a DateTime type parameter.
    /// </summary>
    public sealed class DateTimeParameterObject : ParameterObject
    {
        public DateTimeParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DateTimeParameterObject> typeSafeDateTimeParameterObjectId;
        private DateTime defaultValue;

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
        public ModelKey<DateTimeParameterObject> TypeSafeDateTimeParameterObjectID => this.typeSafeDateTimeParameterObjectId ??= (ModelKey<DateTimeParameterObject>)this;


        /// <summary>
        /// A DateTime default value.
        /// </summary>
        [ValueConverter(typeof(DevExpress.Xpo.Metadata.UtcDateTimeConverter))]
        public DateTime DefaultValue
        {
            get => this.defaultValue;
            set => SetPropertyValue(nameof(this.DefaultValue), ref this.defaultValue, value);
        }

        /// <summary>
        /// All the saved values for this parameter.
        /// </summary>
        [Association("DateTimeParameterObject-DateTimeSavedValueObjects")]
        [Aggregated]
        public IList<DateTimeSavedValueObject> DateTimeSavedValueObjects => this.GetList<DateTimeSavedValueObject>(StringResolver.GetString(-997505055));

        /// <summary>
        /// Get the default value of the parameter as an object.
        /// </summary>
        public override object DefaultValueAsObject => this.DefaultValue;
    }
}
