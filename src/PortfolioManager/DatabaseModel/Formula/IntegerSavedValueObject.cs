/*
 * Stores one saved integer for an IntegerParameterObject and links back to it through the
 * association whose name matches the parameter's IntegerSavedValueObjects collection. Assigning
 * IntegerParameterObject through SetPropertyValue lets XPO keep both ends of that association in
 * step. ValueAsObject exposes the integer to code that handles saved values of any type.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// The integer saved value object.
    /// </summary>
    public sealed class IntegerSavedValueObject : SavedValueObject
    {
        public IntegerSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<IntegerSavedValueObject> typeSafeIntegerSavedValueObjectId;

        private IntegerParameterObject integerParameterObject;

        private int value;

        /// <summary>
        /// The after construction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Public properties

        /// <summary>
        /// Gets the type safe integer saved value object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<IntegerSavedValueObject> TypeSafeIntegerSavedValueObjectID
        {
            get
            {
                // Converted from this object on first read and then cached; ReferenceEquals avoids
                // any overloaded equality on ModelKey.
                if (ReferenceEquals(this.typeSafeIntegerSavedValueObjectId, null))
                {
                    this.typeSafeIntegerSavedValueObjectId = (ModelKey<IntegerSavedValueObject>)this;
                }

                return this.typeSafeIntegerSavedValueObjectId;
            }
        }

        #region Associations

        /// <summary>
        /// Gets or sets the integer parameter object.
        /// </summary>
        [Association("IntegerParameterObject-IntegerSavedValueObjects")]
        public IntegerParameterObject IntegerParameterObject
        {
            get
            {
                return this.integerParameterObject;
            }

            set
            {
                this.SetPropertyValue("IntegerParameterObject", ref this.integerParameterObject, value);
            }
        }

        #endregion

        /// <inheritdoc />
        public override object ValueAsObject
        {
            get
            {
                // Returns the int boxed; a value that was never assigned reads as 0, because the
                // backing field is an int.
                return this.Value;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public int Value
        {
            get
            {
                return this.value;
            }

            set
            {
                // The field and the setter's parameter are both called value, so the this. prefix
                // is what selects the field.
                this.SetPropertyValue("Value", ref this.value, value);
            }
        }

        #endregion
    }
}
