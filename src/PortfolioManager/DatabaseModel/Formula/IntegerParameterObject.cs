/*
 * Describes an integer parameter of a formula: its default, its lower and upper bounds, and the
 * values saved for it. As a ParameterObject it can sit in a formula's ParameterObjects list, and
 * code that handles parameters generically reads the default through DefaultValueAsObject. Saved
 * values live in the aggregated IntegerSavedValueObjects collection, which pairs with
 * IntegerSavedValueObject.IntegerParameterObject through the shared association name. Those saved
 * values are deleted together with the parameter.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using System.Collections.Generic;

    using DevExpress.Xpo;

    /// <summary>
    /// The integer parameter object.
    /// </summary>
    public sealed class IntegerParameterObject : ParameterObject
    {
        public IntegerParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<IntegerParameterObject> typeSafeIntegerParameterObjectId;

        private int defaultValue;

        private int maxValue;

        private int minValue;

        /// <summary>
        /// The after construction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Public properties

        /// <summary>
        /// Gets the type safe integer parameter object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<IntegerParameterObject> TypeSafeIntegerParameterObjectID
        {
            get
            {
                // The key is converted from this object on first access and then cached;
                // ReferenceEquals avoids any overloaded equality on ModelKey.
                if (ReferenceEquals(this.typeSafeIntegerParameterObjectId, null))
                {
                    this.typeSafeIntegerParameterObjectId = (ModelKey<IntegerParameterObject>)this;
                }

                return this.typeSafeIntegerParameterObjectId;
            }
        }

        #region Associated collections

        /// <summary>
        /// Gets the integer saved value objects.
        /// </summary>
        [Association("IntegerParameterObject-IntegerSavedValueObjects"), Aggregated]
        public IList<IntegerSavedValueObject> IntegerSavedValueObjects
        {
            get
            {
                return GetList<IntegerSavedValueObject>("IntegerSavedValueObjects");
            }
        }

        #endregion

        /// <inheritdoc />
        public override object DefaultValueAsObject
        {
            get
            {
                // Returns the int boxed, so a default of 5 comes back as an object holding 5,
                // which callers must unbox as int.
                return this.DefaultValue;
            }
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public int DefaultValue
        {
            get
            {
                return this.defaultValue;
            }

            set
            {
                this.SetPropertyValue("DefaultValue", ref this.defaultValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        public int MaxValue
        {
            get
            {
                return this.maxValue;
            }

            set
            {
                // Each bound setter stores the value exactly as given; nothing in this class
                // compares MinValue, MaxValue and DefaultValue, so any ordering among them has to
                // be kept wherever they are set or read.
                this.SetPropertyValue("MaxValue", ref this.maxValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        public int MinValue
        {
            get
            {
                return this.minValue;
            }

            set
            {
                this.SetPropertyValue("MinValue", ref this.minValue, value);
            }
        }

        #endregion
    }
}
