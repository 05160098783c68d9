/*
 * Holds an integer used as a testing value. It exposes the number typed through Value and boxed
 * through ValueAsObject, for code that handles testing values of any type. Unlike the saved value,
 * this class declares no parameter reference.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// The integer testing value object.
    /// </summary>
    public sealed class IntegerTestingValueObject : TestingValueObject
    {
        public IntegerTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<IntegerTestingValueObject> typeSafeIntegerTestingValueObjectId;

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
        /// Gets the type safe integer testing value object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<IntegerTestingValueObject> TypeSafeIntegerTestingValueObjectID
        {
            get
            {
                // Converted from this object on first read and then cached; ReferenceEquals avoids
                // any overloaded equality on ModelKey.
                if (ReferenceEquals(this.typeSafeIntegerTestingValueObjectId, null))
                {
                    this.typeSafeIntegerTestingValueObjectId = (ModelKey<IntegerTestingValueObject>)this;
                }

                return this.typeSafeIntegerTestingValueObjectId;
            }
        }

        /// <inheritdoc />
        public override object ValueAsObject
        {
            get
            {
                // A value that was never assigned reads back as a boxed 0.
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
                // SetPropertyValue records the change for the unit of work; this.value names the
                // field, while value is the new number.
                this.SetPropertyValue("Value", ref this.value, value);
            }
        }

        #endregion
    }
}
